/*
 * Reads the server-side properties of a path in the current sandbox through the filesystem client
 * and pulls out its item id. GetVersionableID depends on GetResourceProperties returning null when
 * there is no path or no current sandbox, so it never calls the client in those cases.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.explorer.scm.data {

	public sealed class ResourceDTOUtil {

		internal static ResourcePropertiesDTO GetResourceProperties(string path) {
			// An empty or null path, or no current sandbox, returns null without any call to the
			// client.
			if(string.IsNullOrEmpty(path) || string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox())) {
				return null;
			}
			IProgressMonitor monitor = new NullProgressMonitor();
			ResourcePropertiesDTO dto = FilesystemClient.DefaultInstance.GetResourceProperties(ScmWinExplorerUtils.GetCurrentSandbox(), path, monitor);
			return dto;
		}

		/// <summary>
		///   Returns the VersionableID of a resource.
		/// </summary>
		/// <param name="path">The path to the sandbox item</param>
		/// <returns>The VersionableID</returns>
		public static string GetVersionableID(string path) {
			ResourcePropertiesDTO dto = GetResourceProperties(path);
			// An empty item id is treated the same as a missing one, so callers only need to check
			// for null.
			if(dto != null && !string.IsNullOrEmpty(dto.ItemId)) {
				return dto.ItemId;
			}

			return null;
		}
	}

}

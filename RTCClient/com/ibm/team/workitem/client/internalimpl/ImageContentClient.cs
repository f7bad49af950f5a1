/*
 * Downloads an icon's bytes from the repository content service, saves them to a file under the
 * local temp folder and returns that file's path. The static constructor creates the single shared
 * instance, which callers reach through DefaultInstance; the private constructor blocks any other
 * instance. The content service is looked up on each call from the repository's service interface
 * manager. WorkItemPathUtility builds the target file path from the icon URL.
 */
using System;
using System.IO;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.client.util;

namespace com.ibm.team.workitem.client.internalimpl
{
    public class ImageContentClient
    {

        private static readonly ImageContentClient instance;

        static ImageContentClient()
        {
            instance = new ImageContentClient();
        }
        private ImageContentClient()
        {
        }

        public static ImageContentClient DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /**
	     * Return the image location after the images are produced by getting image content
	     * @param iconURL the icon URL for a attribute of link type
	     * @param repository the ITeamRepository to use
	     * @param monitor the progress monitor to use
	     */
        public string GetImageLocation(string iconURL, ITeamRepository repository, IProgressMonitor monitor)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository);
            IRepositoryContentService repositoryContentService = serviceInterfaceManager
                .GetResourceRestServiceInterface<IRepositoryContentService>();

            // Only the part of the URL from "/service" onward is requested, so the content service
            // gets a server-relative path.
            byte[] b_array = repositoryContentService.getContent(ProcessURL(iconURL), monitor);

            String path = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);
            // File.Create overwrites any existing file at this path, so fetching the same icon
            // again replaces the earlier copy.
            using (FileStream fs = File.Create(path))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(b_array);
                }
            }

            // Null comes back only if the file is missing after the write; errors while creating
            // or writing the file propagate as exceptions.
            if (File.Exists(path))
            {
                return path;
            }

            return null;
        }

        /// <summary>
        /// Keeps everything from the first "/service" onward; for example, "a/b/service/x.gif"
        /// becomes "/service/x.gif". A null or empty URL, or one without that marker, is returned
        /// unchanged.
        /// </summary>
        private static string ProcessURL(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                int index = url.IndexOf("/service");
                if (index != -1)
                {
                    url = url.Substring(index);
                }
            }
            return url;

        }

    }
}

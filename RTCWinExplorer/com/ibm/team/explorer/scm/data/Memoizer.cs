/*
 * Caches yes/no answers about one fixed selection of file items, so that many menu checks against
 * the same selection run each underlying query at most once. Every public predicate passes a
 * string key and a static query to CheckAndInsertAnswer, which returns the stored answer for that
 * key or runs the query over the copied item list and stores the result. Apart from
 * IsEmptySandbox, IsEmptyItems and PreRequisiteChecksFailed, the predicates first require
 * AllAreInSameSandbox to be true, and return false without running their own query when it is not.
 * Stored answers are never removed, so a change on disk after an answer is cached is not seen by
 * the same instance.
 */
using System.Collections.Generic;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.explorer.scm.data {

	public sealed class Memoizer {

		/// <summary>
		/// Signature every cached query must match: it receives the whole item list and returns one
		/// boolean for all of it, so the static utility methods passed in convert to this delegate
		/// as method groups.
		/// </summary>
		private delegate bool Query(List<FileItem> items);

		/// <summary>
		/// The list every query runs over; it is filled once by the constructor and stays empty
		/// when no list is given.
		/// </summary>
		private List<FileItem> Items = new List<FileItem>();
		/// <summary>
		/// Cached answers keyed by the K_ constants; an entry is added the first time its query
		/// completes and is kept for the life of the instance.
		/// </summary>
		private Dictionary<string, bool> Oracle = new Dictionary<string, bool>();

		// Initialize
		public Memoizer(List<FileItem> items) {
			// A null list leaves Items empty instead of throwing, so every query still runs, just
			// over zero items.
			if (items == null) { return; }
			// The references are copied into a new list, so items added to or removed from the
			// caller's list later do not change what the queries see.
			Items.AddRange(items);
		}

		#region Memoizer Keys

		/// <summary>
		/// Each key must be unique to one query, because CheckAndInsertAnswer looks answers up by
		/// key alone: two predicates sharing a key would both get whichever answer was stored
		/// first.
		/// </summary>
		private const string K_AllAreInSameSandbox 				= "AllAreInSameSandbox";

		private const string K_AllResourcesUnIgnored 			= "AllResourcesUnIgnored";
		private const string K_AllResourcesIgnored 				= "AllResourcesIgnored";
		private const string K_NoneAreTopLevelFolders 			= "NoneAreTopLevelFolders";
		private const string K_AllAreTopLevelFolders 			= "AllAreTopLevelFolders";
		private const string K_AllAreShared 					= "AllAreShared";
		private const string K_AllAreUnShared 					= "AllAreUnShared";
		private const string K_AllHaveSameShareRoot 			= "AllHaveSameShareRoot";
		private const string K_AllAreIncoming 					= "AllAreIncoming";
		private const string K_AllAreOutgoing 					= "AllAreOutgoing";
		private const string K_AllAreInConflict 				= "AllAreInConflict";
		private const string K_AllAreDirty						= "AllAreDirty";

		private const string K_SandboxNotIncluded 				= "SandboxNotIncluded";

		private const string K_AllAreFiles 						= "AllAreFiles";
		private const string K_AllAreFolders 					= "AllAreFolders";
		
		private const string K_HasTopLevelItem 					= "HasTopLevelItem";
		private const string K_ContainsJazzIgnore 				= "ContainsJazzIgnore";
		private const string K_HasDotJazzFolders 				= "HasDotJazzFolders";

		private const string K_NoneAreOutgoing 					= "NoneAreOutgoing";
		private const string K_NoneAreDirty						= "NoneAreDirty";
		private const string K_NoneAreSymlinks 					= "NoneAreSymlinks";

		private const string K_AllAreTopLevelFoldersAndNotLoadedAs 	= "AllAreTopLevelFoldersAndNotLoadedAs";

		private const string K_NoneAreStructurallyUnresolved	= "NoneAreStructurallyUnresolved";
		private const string K_AllAreStructurallyUnresolved		= "AllAreStructurallyUnresolved";

		// Workspace related 
		private const string K_SandboxHasDeliverTargets 				= "SandboxHasDeliverTargets";

		private const string K_IsEmptySandbox							= "IsEmptySandbox";
		private const string K_IsEmptyItems								= "IsEmptyItems";
		
		private const string K_PreRequisiteChecksFailed					= "PreRequisiteChecksFailed";

		// Connected | new status
		private const string K_AllAreConnected						= "AllAreConnected";
		private const string K_AllAreNew							= "AllAreNew";
		private const string K_NoneAreNew							= "NoneAreNew";

		private const string K_AllHaveNewAncestor					= "AllHaveNewAncestor";
		private const string K_NoneHaveNewAncestor					= "NoneHaveNewAncestor";

		private const string K_NoneHaveAnyInterestingState = "NoneHaveAnyInterestingState";
		
		private const string K_AllHaveOneInterestingState 			= "AllHaveOneInterestingState";

		private const string K_AllAreLocked							= "AllAreLocked";
		private const string K_AllAreReadOnly						= "AllAreReadOnly";
		private const string K_AllAreSiblings						= "AllAreSiblings";
		private const string K_HasTopLevelFile						= "HasTopLevelFile";
		private const string K_AllAreTopLevelFilesOrFolders			= "AllAreTopLevelFilesOrFolders";
				
		#endregion

		#region Public Functions

		/// <summary>
		/// Not gated on AllAreInSameSandbox, so this and the next two checks give a real answer
		/// even for a selection that spans sandboxes or has no sandbox.
		/// </summary>
		public bool IsEmptySandbox() {
			return CheckAndInsertAnswer(K_IsEmptySandbox, ResourceUtil.IsEmptySandbox);
		}

		public bool IsEmptyItems() {
			return CheckAndInsertAnswer(K_IsEmptyItems, ResourceUtil.IsEmptyItems);
		}

		public bool PreRequisiteChecksFailed() {
			return CheckAndInsertAnswer(K_PreRequisiteChecksFailed, ResourceUtil.PreRequisiteChecksFailed);
		}

		/// <summary>
		/// The gate used by most other predicates; its answer is cached under its own key, so it is
		/// computed once no matter how many predicates call it.
		/// </summary>
		public bool AllAreInSameSandbox() {
			return CheckAndInsertAnswer(K_AllAreInSameSandbox, ScmWinExplorerUtils.IsInCurrentSandbox);
		}

		public bool AllResourcesUnIgnored() {
			// The && short-circuits: when the items are not all in the same sandbox, the second
			// query never runs and nothing is stored under its key, so each later call returns
			// false straight from the cached gate.
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllResourcesUnIgnored, ResourceUtil.AllResourcesUnIgnored);
		}

		public bool AllAreShared() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreShared, ResourceUtil.AllAreShared);
		}

		public bool AllAreDirty() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreDirty, ResourceUtil.AllAreDirty);
		}

		public bool NoneAreOutgoing() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreOutgoing, ResourceUtil.NoneAreOutgoing);
		}

		public bool NoneAreDirty() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreDirty, ResourceUtil.NoneAreDirty);
		}

		public bool AllAreUnShared() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreUnShared, ResourceUtil.AllAreUnShared);
		}

		public bool NoneAreTopLevelFolders() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreTopLevelFolders, ResourceUtil.NoneAreTopLevelFolders);
		}

		public bool AllAreTopLevelFolders() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreTopLevelFolders, ResourceUtil.AllAreTopLevelFolders);
		}

		public bool AllResourcesIgnored() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllResourcesIgnored, ResourceUtil.AllResourcesIgnored);
		}

		public bool SandboxNotIncluded() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_SandboxNotIncluded, ResourceUtil.SandboxNotIncluded);
		}

		public bool AllAreFiles() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreFiles, ResourceUtil.AllAreFiles);
		}

		public bool AllAreFolders() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreFolders, ResourceUtil.AllAreFolders);
		}

		public bool HasTopLevelFile() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_HasTopLevelFile, ResourceUtil.HasTopLevelFile);
		}

		public bool AllHaveSameShareRoot() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllHaveSameShareRoot, ResourceUtil.AllHaveSameShareRoot);
		}

		public bool AllAreOutgoing() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreOutgoing, ResourceUtil.AllAreOutgoing);
		}

		public bool AllAreIncoming() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreIncoming, ResourceUtil.AllAreIncoming);
		}

		public bool NoneAreSymlinks() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreSymlinks, ResourceUtil.NoneAreSymlinks);
		}

		public bool HasTopLevelItem() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_HasTopLevelItem, ResourceUtil.HasTopLevelItem);
		}

		public bool ContainsJazzIgnore() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_ContainsJazzIgnore, ResourceUtil.ContainsJazzIgnore);
		}

		public bool HasDotJazzFolders() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_HasDotJazzFolders, ResourceUtil.HasDotJazzFolders);
		}

		public bool AllAreTopLevelFoldersAndNotLoadedAs() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreTopLevelFoldersAndNotLoadedAs, ResourceUtil.AllAreTopLevelFoldersAndNotLoadedAs);
		}

		public bool AllAreStructurallyUnresolved() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreStructurallyUnresolved, ResourceUtil.AllAreStructurallyUnresolved);
		}

		public bool NoneAreStructurallyUnresolved() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreStructurallyUnresolved, ResourceUtil.NoneAreStructurallyUnresolved);
		}

		public bool SandboxHasDeliverTargets() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_SandboxHasDeliverTargets, WorkspaceUtil.SandboxHasDeliverTargets);
		}

		public bool AllHaveIncomingDeletions() {
			
			if (!AllAreInSameSandbox()) { return false; }

			return false;
		}

		public bool AllHaveIncomingAdditions() {
			
			if (!AllAreInSameSandbox()) { return false; }
			
			return false;
		}

		public bool AllAreNew() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreNew, ResourceUtil.AllAreNew);
		}

		public bool AllAreConnected() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreConnected, ResourceUtil.AllAreConnected);
		}

		public bool AllHaveNewAncestor() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllHaveNewAncestor, ResourceUtil.AllHaveNewAncestor);
		}

		public bool NoneHaveNewAncestor() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneHaveNewAncestor, ResourceUtil.NoneHaveNewAncestor);
		}

		public bool NoneAreNew() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneAreNew, ResourceUtil.NoneAreNew);
		}

		public bool AllAreInConflict() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreInConflict, ResourceUtil.AllAreInConflict);
		}

		public bool NoneHaveAnyInterestingState() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_NoneHaveAnyInterestingState, ResourceUtil.NoneHaveAnyInterestingState);
		}	

		public bool AllHaveOneInterestingState() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllHaveOneInterestingState, ResourceUtil.AllHaveOneInterestingState);
		}

		public bool AllAreReadOnly() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreReadOnly, ResourceUtil.AllAreReadOnly);
		}

		public bool AllAreLocked() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreLocked, ResourceUtil.AllAreLocked);
		}

		public bool AllAreSiblings() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreSiblings, ResourceUtil.AllAreSiblings);
		}

		public bool AllAreTopLevelFilesOrFolders() {
			return AllAreInSameSandbox() && CheckAndInsertAnswer(K_AllAreTopLevelFilesOrFolders, ResourceUtil.AllAreTopLevelFilesOrFolders);
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Example: the first AllAreFiles call misses in TryGetValue, runs the query over Items
		/// (say it returns true) and stores true. A second call returns true from the dictionary
		/// without running the query. Add is reached only after a miss, so it never meets an
		/// existing key here. If the query throws, nothing is stored and the next call runs it
		/// again.
		/// </summary>
		private bool CheckAndInsertAnswer(string key, Query Q) {
			bool answer;
			if (Oracle.TryGetValue(key, out answer)) { return answer; }
			answer = Q.Invoke(Items);
			Oracle.Add(key, answer);
			return answer;
		}

		#endregion
	}

}

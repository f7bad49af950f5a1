using System;

namespace com.ibm.team.repository.common.readstate
{
	/// <summary>
	/// Records read marks keyed by repository ID and item ID. The item's modification time is
	/// passed as an Int64 in ticks.
	/// </summary>
	public interface IReadStateManager
	{
		/// <summary>
		/// Marks the current change set as read.
		/// </summary>
		void markRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks);

		/// <summary>
		/// Marks the current change set as unread.
		/// </summary>
		void markUnread(String repositoryId, String itemId);

		/// <summary>
		/// Checks if the change set is marked read.
		/// </summary>
		/// <returns>true if the change set should be marked read</returns>
		Boolean isMarkedRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks);

		Int64 getStoredTime(String repositoryId, String itemId);

		/// <summary>
		/// Clean up any references to things like change sets
		/// </summary>
		void dispose();
	}
}

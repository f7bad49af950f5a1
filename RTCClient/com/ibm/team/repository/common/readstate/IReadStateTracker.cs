using System;
using System.Linq;

namespace com.ibm.team.repository.common.readstate
{
	/// <summary>
	/// A tracker that must be sent to readstate methods.  Used to differentiate data
	/// when retrieving readstate from the server.
	/// </summary>
	public interface IReadStateTracker
	{

		/// <summary>
		/// Marks the current readstate as read.
		/// </summary>
		void markRead();

		/// <summary>
		/// Marks the current readstate as unread.
		/// </summary>
		void markUnread();

		/// <summary>
		/// Checks if the readstate is marked read.
		/// </summary>
		/// <returns>true if the readstate should be marked read</returns>
		Boolean isMarkedRead();
	}

	
}

using com.ibm.team.process.common;
using com.ibm.team.repository.common;


namespace com.ibm.team.workitem.common.workflow
{
    /// <summary>
    /// Encapsulates the work flow info providing the categorized array of states
    /// and the default state
    /// </summary>
	public class WorkFlowInfo
	{
		/// <summary>
		/// Bit flags (1, 2, 4) that combine with "|". New flags must be further distinct powers of
		/// two.
		/// </summary>
		public static int OPEN_STATES = 1;
		public static int CLOSED_STATES = 2;
		public static int IN_PROGRESS_STATES = 4;
		/// <summary>
		/// 1 | 2 | 4 = 7, computed once when the type is initialized.
		/// </summary>
		public static int ALL_STATES = OPEN_STATES | CLOSED_STATES | IN_PROGRESS_STATES;
    }
}

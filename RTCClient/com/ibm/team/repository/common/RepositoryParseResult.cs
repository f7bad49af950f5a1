namespace com.ibm.team.repository.common
{
	/// <summary>
	/// Result of a Repository Location parse.
	/// </summary>
	public enum RepositoryParseResult 
	{
		/// <summary>
		/// INVALID_URI is the zero value, so an unassigned result reads as INVALID_URI.
		/// </summary>
		INVALID_URI,
		INVALID_HOST_PART,
		NO_ERROR
	}
}

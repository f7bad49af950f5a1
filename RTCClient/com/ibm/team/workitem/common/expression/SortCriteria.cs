namespace com.ibm.team.workitem.common.expression
{
    /// <summary>
    /// ASCENDING and DESCENDING are readable names for the bool constructor argument.
    /// </summary>
    public class SortCriteria
{
	public const bool ASCENDING = true;
	public const bool DESCENDING = false;
	
	private readonly bool ascending;
	
	public string AttributeIdentifier
	{
		get { return attributeIdentifier; }
	}
	
	private readonly string attributeIdentifier;
	
	public bool IsAscending
	{
		get { return ascending; }
	}
	
	
	public SortCriteria(string attributeIdentifier, bool ascending)
	{
		this.attributeIdentifier = attributeIdentifier;
		this.ascending = ascending;
	} 
	
	/// <summary>
	/// Two criteria are equal when the identifiers match by ordinal string comparison and the
	/// directions match.
	/// </summary>
	public override bool Equals(object obj)
	{
		//return true if both refers to same object
		if(obj==this)
		{
			return true;
		}
		
		//return false if other object is null or not of type SortCriteria
		if(!(obj is SortCriteria))
		{
			return false;
		}
		
		//now both are of same type so cast object
		SortCriteria sortCriteria = (SortCriteria)obj;
		
		//returns true if attribute identifiers and sort directions match.
		return sortCriteria.attributeIdentifier == this.attributeIdentifier && sortCriteria.ascending == this.ascending;
	}
	
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
}

/*
 * A variable with the id "now" whose argument is a signed time offset such as "-3d". SetArguments
 * parses the text with a regex into a nested RelativeDate holding direction, amount and unit.
 * GetArguments formats that back, so the stored argument comes back normalised rather than
 * verbatim.
 */
using com.ibm.team.workitem.common.resources;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace com.ibm.team.workitem.common.expression.variables
{
    public class RelativeDateVariable : AttributeVariable
{
    public const string VARIABLE_ID = "now";
	/// <summary>
	/// Group 1 captures the digits and group 2 any trailing non-digits as the unit; "-2h" gives 2
	/// and "h".
	/// </summary>
	public const string PATTERN="-?(\\d+)(\\D*)";
	public const string PAST_SIGN="-";
	RelativeDate relativeDate;

	public override string GetId()
	{
		return VARIABLE_ID;
	}
	
	public override string GetArguments()
	{
		// relativeDate is only assigned by SetArguments, so it is null before the first successful
		// call.
		return relativeDate.GetValue();
	}
	
	public override void SetArguments(string arg)
	{
		relativeDate=GetRelativeDate(arg);
		if(relativeDate==null)
		{
			// Null or unmatched input throws ArgumentException after relativeDate has already been
			// set to null.
			string message = String.Format(WorkItemCommonResources.RelativeDateVariable_INVALID_INPUT, arg!=null?arg:"null");
            throw new ArgumentException(message);
 		}
	}

	private static RelativeDate GetRelativeDate(string arguments)
	{
		if(arguments==null)
		{
			return null;
		}
		

		Regex regex= new Regex(PATTERN);
		// The match need not start at the beginning and only the first one is used; "in 5d"
		// matches "5d" and counts as future.
		MatchCollection matches=regex.Matches(arguments);
		if(matches.Count>0)
		{
			Match match = matches[0];
			GroupCollection groups = match.Groups;
			if(groups!=null && groups.Count>0 )
			{
				bool isPast = IsPast(match.Value);
				// Convert.ToInt32 throws OverflowException for digit runs beyond the int range.
				int timeSpan = Convert.ToInt32(groups[1].Value);
				// An unrecognised or empty unit is accepted here and becomes days inside
				// RelativeDate.
				string timeUnit = groups[2].Value;
				RelativeDate relativeDate= new RelativeDate(isPast,timeSpan,timeUnit);
				return relativeDate;
			}
		}
		return null;
	}
	
	private static bool IsPast(string argument)
	{
		if(!string.IsNullOrEmpty(argument) && argument.StartsWith(PAST_SIGN))
		{
			return true;
		}
		return false;
	}
	
	
    public class RelativeDate
{
    readonly static Dictionary<TimeUnit, string> timeUnitMap = new Dictionary<TimeUnit, string>()
		{
                { TimeUnit.MINUTES, "min" },
                { TimeUnit.HOURS, "h" },
		        { TimeUnit.DAYS, "d" },
                { TimeUnit.MONTHS, "m" },
                { TimeUnit.YEARS, "y" }
            };

        public RelativeDate(int timeSpan)
            : this(false, timeSpan) { }

        public RelativeDate(bool isPast, int timeSpan)
            : this(isPast, timeSpan, null) { }
        public RelativeDate(bool isPast, int timeSpan, string timeUnit)
	{
		this.isPast=isPast;
		this.timeSpan=timeSpan;
		// A null or unknown unit falls back to DAYS; "5" and "5x" both format back as "5d", while
		// "10min" keeps MINUTES.
		if(timeUnit!=null && timeUnitMap.ContainsValue(timeUnit))
		{
            // Map values are distinct, so at most one entry matches.
            foreach (KeyValuePair<TimeUnit, string> entry in timeUnitMap)
            {
                if (entry.Value.Equals(timeUnit))
                    this.timeUnit = entry.Key;
            }
		}
		else
		{
			this.timeUnit=TimeUnit.DAYS;
		}
	}
	
	const string pastFormat="-{0}{1}";
	const string nonPastFormat="{0}{1}";

	private readonly bool isPast;
	private readonly int timeSpan;
	private readonly TimeUnit timeUnit;
	
	
	public string GetValue()
	{
		if(!isPast)
		{
			return string.Format(nonPastFormat,timeSpan,timeUnitMap[timeUnit]);
		}
		// isPast true with 3 and HOURS gives "-3h".
		return string.Format(pastFormat,timeSpan,timeUnitMap[timeUnit]);
	}
	
	public enum TimeUnit
	{
		MINUTES,
		HOURS,
		DAYS,
		MONTHS,
		YEARS
	}
}
}
}

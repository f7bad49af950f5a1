/*
 * Holds query identity, name, description and JSON expression strings. It also holds string arrays
 * for team area and contributor associations, result and sort columns, sort directions and
 * arguments, all null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParametersSaveQuery : IParameterWrapper{
		public String projectAreaItemId;
		public String queryType;
		public String itemId;
		public String stateId;
		public String name;
		public String description;
		public String jsonExpression;
		public String[] teamAreaAssociations;
		public String[] contributorAssociations;
		public String[] resultColumns;
		public String[] sortColumns;
		public String[] sortDirections;
		public String[] setArguments;

	}
}

/*
 * Base for query variables. Each subclass supplies an id; the base keeps a string argument that
 * defaults to empty, uses it as the display name, and serialises the id plus the arguments to
 * JSON.
 */
using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression.variables
{
    public abstract class AttributeVariable
	{
		private string argument=string.Empty;
		
		public abstract string GetId();
		
		public virtual string GetArguments()
		{
			return argument;
		}
		
		public virtual void SetArguments(string arg)
		{
			this.argument = arg;
		}
		
		public virtual string GetDisplayName()
		{
			return GetArguments();
		}
		
		/// <summary>
		/// Built fresh on each read through the virtual getters, so any subclass override of
		/// GetArguments decides what is written.
		/// </summary>
		public JSONObject AttributeVariableJSONObject
		{
		    get
		    {
                JSONObject obj = new JSONObject();
                obj.Put("id", GetId());
                obj.Put("arguments", GetArguments());
                return obj;
		    }
		}

        /// <summary>
        /// Parameter names are ignored here; ParameterVariable overrides both methods to store one.
        /// </summary>
        public virtual void SetParameterName(string name)
        {
            //do nothing
        }

        public virtual string GetParameterName()
        {
            return null;
        }
    }
}

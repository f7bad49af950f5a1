/*
 * Holds one server operation report: a severity and a name fixed at construction, plus the report
 * infos gathered for it. Infos can only be appended through AddAdvise, and HasAdvises tells
 * whether any have arrived.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// A named operation of the server with the advice (report infos) it collected.
    /// </summary>
    public class GenericOperation : OperationData
    {
        private readonly List<SubOperationData> advises = new List<SubOperationData>();

        public GenericOperation(string requestURI, Severity severity, string name)
            : base(requestURI)
        {
            Severity = severity;
            Name = name;
        }

        public Severity Severity { get; private set; }

        public string Name { get; private set; }

        public bool HasAdvises
        {
            get { return advises.Count > 0; }
        }

        /// <summary>
        /// Appends without any check, so a null or repeated info is kept and counts toward
        /// HasAdvises.
        /// </summary>
        public void AddAdvise(SubOperationData advise)
        {
            advises.Add(advise);
        }
    }
}

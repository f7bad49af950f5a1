/*
 * Describes a process area by its item id and origin repository, both fixed at construction, plus
 * a settable name and an optional type string. HasTypeInformation records which constructor built
 * the object.
 */
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    [Serializable]
    public class ProcessAreaWorkingCopy
    {
        /// <summary>
        /// These shared strings are static but neither readonly nor const, so any code can reassign
        /// them.
        /// </summary>
        public static String PROJECT_AREA = "ProjectArea";

        public static String TEAM_AREA = "TeamArea";

        public static String PROCESS_AREA_NAME_SPACE = "com.ibm.team.process";
        public bool HasTypeInformation { get; set; }
        public string Type { set; get; }
        private readonly String itemId;
        private readonly ITeamRepository origin;
        public String ItemId { get { return itemId; } }
        public ITeamRepository Origin { get { return origin; } }
        public String Name { get; set; }
        public ProcessAreaWorkingCopy(String itemId, ITeamRepository repository)
        {
            this.itemId = itemId;
            origin = repository;
            // Stays false here even if Type is assigned later, since only the three-argument
            // constructor sets it to true.
            this.HasTypeInformation = false;
        }

        public ProcessAreaWorkingCopy(String itemId, ITeamRepository repository, String type)
        {
            this.itemId = itemId;
            origin = repository;
            this.Type = type;
            // Set to true whenever this constructor runs, even when the type passed is null.
            this.HasTypeInformation = true;
        }   
    }
}

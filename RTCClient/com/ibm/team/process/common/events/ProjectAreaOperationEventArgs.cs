/*
 * Carries the project areas an event concerns. The list passed in is kept and handed back by
 * reference, so every handler sees the same list and any changes made to it.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.vs.@internal.service.dto;


namespace com.ibm.team.process.common.events
{
    public class ProjectAreaOperationEventArgs : EventArgs
    {
        private List<ProjectAreaWorkingCopy> projectAreas;

        public List<ProjectAreaWorkingCopy> GetProjectAreas()
        {
            return projectAreas;
        }

        public ProjectAreaOperationEventArgs(List<ProjectAreaWorkingCopy> projs) 
        {
            projectAreas = projs;
        }
    }
}

/*
 * Pairs a project area DTO with its repository, a state object, a list of team areas and a display
 * name. The name is the DTO name followed by the repository short name in brackets, then passed
 * through the archived-name resource format when the DTO is archived. The Parent and DTO setters
 * do not rebuild the name, so RepositoryNameChanged or ProjectAreaDTOChanged must be called after
 * changing them.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.common;
using com.ibm.team.process.common.resources;

namespace com.ibm.team.process.common
{
    [Serializable]
    public class ProjectAreaWorkingCopy
    {
        /// <summary>
        /// Public, and created empty by the parameterless constructor, which both other
        /// constructors chain to.
        /// </summary>
        public List<TeamAreaWorkingCopy> teamAreas;
                
        private ProjectAreaState state = new ProjectAreaState();
        public ProjectAreaState State { 
            get { return state; }
            set { state = value; }
        }

        public String DisplayName { get; private set; }
        private ITeamRepository parentRepository;
        public ITeamRepository Parent
        {
            get { return parentRepository; }
            set { parentRepository = value; }
        }

        private ProjectAreaDTO projectAreaDTO;
        public ProjectAreaDTO DTO
        {
            get { return projectAreaDTO; }
            set { projectAreaDTO = value; }
        }

        public ProjectAreaWorkingCopy() {
            teamAreas = new List<TeamAreaWorkingCopy>();
        }

        public ProjectAreaWorkingCopy(ITeamRepository repository,ProjectAreaDTO dto) : this() {
            parentRepository = repository;
            DTO = dto;
            if (repository != null)
            {
                // For example, DTO name Alpha and short name local give "Alpha [local]".
                DisplayName = DTO.Name + " [" + repository.ConnectionInfo.ShortName + "]";
                if (DTO.Archived)
                {
                    DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, DisplayName);
                }
            }
            else
            {
                // Without a repository the archived format is applied whether or not DTO.Archived
                // is set.
                DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, DTO.Name);
            }
        }

        public ProjectAreaWorkingCopy(ITeamRepository repository, ProjectAreaDTO dto, ProjectAreaState state)
            : this(repository, dto)
        {
            // Replaces the default state from the field initializer, after the two-argument
            // constructor has built the name.
            this.state = state;
        }

        public void RepositoryNameChanged()
        {
            // Needs a non-null Parent, and rebuilds the name the same way the constructor does
            // when a repository is present.
            DisplayName = DTO.Name + " [" + parentRepository.ConnectionInfo.ShortName + "]";
            if (DTO.Archived)
            {
                DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, DisplayName);
            }
        }

        public void ProjectAreaDTOChanged() {
            DisplayName = DTO.Name + " [" + parentRepository.ConnectionInfo.ShortName + "]";
            if (DTO.Archived)
            {
                DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, DisplayName);
            }
        }
    }
}

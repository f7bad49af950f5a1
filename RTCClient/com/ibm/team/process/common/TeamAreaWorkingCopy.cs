/*
 * Represents one team area node in a tree under a project area. Each node knows its project area,
 * its optional parent team area, its repository and its children. The first two constructors read
 * the repository from the project area's Parent, so they need a non-null project area. The third
 * takes the repository directly and the name and id from a DTO, and leaves the parent team area
 * null. AddChild and RemoveChild change only this node's list, never the child's ParentTeamArea.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.common;


namespace com.ibm.team.process.common
{
    [Serializable]
    public class TeamAreaWorkingCopy
    {
        public String Name { get; private set; }
        public String ItemId { get; private set; }
        ProjectAreaWorkingCopy parentProjectArea;
        public ProjectAreaWorkingCopy Parent { get { return parentProjectArea; } 
                                               set { parentProjectArea = value; }}
        TeamAreaWorkingCopy parentTeamArea;

        public TeamAreaWorkingCopy ParentTeamArea
        {
            get { return parentTeamArea; }
            set { parentTeamArea = value; }
        }

        /// <summary>
        /// Starts empty. The setter can replace the whole list, after which AddChild and
        /// RemoveChild act on the new one.
        /// </summary>
        List<TeamAreaWorkingCopy> children = new List<TeamAreaWorkingCopy>();
        
        ITeamRepository repository;
        public ITeamRepository Repository
        {
            get {
                return this.repository; }
            set { this.repository = value; }
        }
        public List<TeamAreaWorkingCopy> Children
        {
            get { return children; }
            set { children = value; }
        }
        public TeamAreaWorkingCopy(ProjectAreaWorkingCopy projectArea, String itemId, String name)
        {
            this.parentProjectArea = projectArea;
            // Copies the project area's repository now, so a later change to that project area's
            // Parent does not reach this node.
            this.Repository = parentProjectArea.Parent;
            this.Name = name;
            this.ItemId = itemId;
        }
        public TeamAreaWorkingCopy(ProjectAreaWorkingCopy projectArea, TeamAreaWorkingCopy teamArea, String itemId, String name)
        {
            this.parentProjectArea = projectArea;
            this.parentTeamArea = teamArea;
            this.Repository = parentProjectArea.Parent;
            this.Name = name;
            this.ItemId = itemId;
        }
        public TeamAreaWorkingCopy(ITeamRepository repository, TeamAreaDTO teamArea, ProjectAreaWorkingCopy projectArea)
        {
            this.Repository = repository;
            this.parentProjectArea = projectArea;
            this.Name = teamArea.Name;
            this.ItemId = teamArea.ItemId;
        }

        public void AddChild(TeamAreaWorkingCopy child)
        {
            // Does not check for duplicates or set a back-link; the child's ParentTeamArea is left
            // as it was.
            this.Children.Add(child);
        }
        public void ClearChildren(TeamAreaWorkingCopy child)
        {
            this.Children.Clear();
        }
        public void RemoveChild(TeamAreaWorkingCopy child)
        {
            TeamAreaWorkingCopy teamAreaToRemove = null;
            // Matches by ItemId rather than by reference, so a different instance with the same id
            // removes the stored one, and only the first match is removed. A stored child with a
            // null ItemId would throw on Equals.
            foreach( TeamAreaWorkingCopy ta in Children)
            {
                if (ta.ItemId.Equals(child.ItemId))
                {
                    teamAreaToRemove = ta;
                    break;
                }
            }
            if (teamAreaToRemove != null)
                Children.Remove(teamAreaToRemove);

        }
    }
}

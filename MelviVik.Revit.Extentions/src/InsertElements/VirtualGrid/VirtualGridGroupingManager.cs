/*
 * Makes virtual-grid group lookup available through the IGroupingManager interface by passing each
 * request straight to RvtGroup.
 */
using MelviVik.Revit.Extentions.InsertElements.Grouping;
using MelviVik.Revit.Extentions.InsertElements.VirtualGrid.Grouping;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;

namespace MelviVik.Revit.Extentions.InsertElements.VirtualGrid
{
    public class VirtualGridGroupingManager : IGroupingManager
    {
        /// <summary>
        /// Adds no filtering, caching or argument checks, and returns RvtGroup's list for this
        /// space and group ID unchanged.
        /// </summary>
        public List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
        {
            return RvtGroup.GetGroupElementsVG(space, groupID);
        }
    }
}

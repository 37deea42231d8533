using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace MelviVik.Revit.Extentions.InsertElements.VirtualGrid.Grouping
{
    /// <summary>
    /// Groups of family instances placed on a virtual grid, told apart by their group id parameter.
    /// </summary>
    public static class RvtGroup
    {
        public const string GroupIdParameterName = "GroupID";

        /// <summary>
        /// The family instances in the space whose group id parameter equals groupID.
        /// </summary>
        public static List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
        {
            return new FilteredElementCollector(space.Document).OfClass(typeof(FamilyInstance)).ToElements().Cast<FamilyInstance>()
                .Where(fi => fi.Space != null && fi.Space.Id == space.Id && fi.LookupParameter(GroupIdParameterName)?.AsString() == groupID)
                .ToList();
        }
    }
}

using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace MelviVik.Revit.Extentions.InsertElements.Grouping
{
    /// <summary>
    /// Finds the family instances of one group in a space.
    /// </summary>
    public interface IGroupingManager
    {
        List<FamilyInstance> GetGroupElementsVG(Space space, string groupID);
    }
}

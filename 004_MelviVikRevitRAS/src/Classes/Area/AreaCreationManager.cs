using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Area boundary lines along the rooms' boundaries, placed by the rules, and areas at the rooms.
    /// </summary>
    public class AreaCreationManager
    {
        public static UIApplication uiApp;

        public void CreateAreas(List<Room> rooms, List<RulesParameter> rulesParameters, ElementSet createdAreas, bool createBoundaries)
        {
            throw new NotImplementedException("CreateBoundariesAndAreas: AreaCreationManager.CreateAreas");
        }

        public void InsertAreas(List<Room> rooms, ElementSet createdAreas)
        {
            throw new NotImplementedException("InsertAreasFromDefault: AreaCreationManager.InsertAreas");
        }
    }
}

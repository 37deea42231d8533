using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Places new spaces and rooms at points by the placement settings.
    /// </summary>
    public static class SpatialElementPlacementManager
    {
        public static List<DocumentInfo> GetAllDocumentsInformation(Document doc)
        {
            return DocumentInfo.GetAllDocumentsInformation(doc);
        }

        public static bool InsertSpace(UIApplication uiApp, XYZ point, out Space spaceCreated, out bool spaceWithoutPlacement, out Room extractedRoom,
            bool a, bool b, Phase phase)
        {
            throw new NotImplementedException("PlaceSpace: SpatialElementPlacementManager.InsertSpace");
        }

        public static bool InsertRoom(UIApplication uiApp, XYZ point, out Room roomCreated, out bool roomWithoutPlacement, bool a, Phase phase)
        {
            throw new NotImplementedException("PlaceRooms: SpatialElementPlacementManager.InsertRoom");
        }
    }
}

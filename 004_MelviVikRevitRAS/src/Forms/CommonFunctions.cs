using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Revit.RAS.GlobalParameters;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// Spaces for rooms: the rooms by HVAC id, and a space placed for a room.
    /// </summary>
    public static class CommonFunctions
    {
        public static void ExtractExistingRooms(Document doc, Dictionary<string, List<Room>> roomsByHvacId, bool onlyPlaced, ParameterMappingData parameterMappingData)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: Forms.CommonFunctions.ExtractExistingRooms");
        }

        public static void ExtractRoomsWithHvacId(ref Dictionary<string, List<Room>> roomsByHvacId, List<Element> rooms, ParameterMappingData parameterMappingData, bool onlyPlaced)
        {
            throw new NotImplementedException("PlaceSpaceBySelectedRoom: Forms.CommonFunctions.ExtractRoomsWithHvacId");
        }

        public static int PlaceSpaceForRoom(UIApplication uiApp, int insertedSpaces, Room room, List<DocumentInfo> documentsInformation)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: Forms.CommonFunctions.PlaceSpaceForRoom");
        }

        public static void AssignRoomNameNumberComments(Room room, Space space, DisplayUnit displayUnit)
        {
            throw new NotImplementedException("PlaceSpace: Forms.CommonFunctions.AssignRoomNameNumberComments");
        }
    }
}

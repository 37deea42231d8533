using System.Collections.Generic;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.GlobalParameters;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// Spaces for rooms: the rooms by HVAC id, and a space placed for a room.
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// Adds the document's rooms (only placed ones when asked) to roomsByHvacId under their HVAC id.
        /// </summary>
        public static void ExtractExistingRooms(Document doc, Dictionary<string, List<Room>> roomsByHvacId, bool onlyPlaced, ParameterMappingData parameterMappingData)
        {
            var rooms = new List<Element>(CollectorUtils.GetElementsFromDocument<Room>(doc, typeof(SpatialElement), onlyPlaced));
            ExtractRoomsWithHvacId(ref roomsByHvacId, rooms, parameterMappingData, onlyPlaced);
        }

        /// <summary>
        /// Adds the rooms among the elements that carry an HVAC id to roomsByHvacId under it.
        /// </summary>
        public static void ExtractRoomsWithHvacId(ref Dictionary<string, List<Room>> roomsByHvacId, List<Element> rooms, ParameterMappingData parameterMappingData, bool onlyPlaced)
        {
            foreach (var element in rooms)
            {
                var room = element as Room;
                var hvacId = room == null || (onlyPlaced && room.Location == null) ? null : GetHvacId(room, parameterMappingData);
                if (string.IsNullOrEmpty(hvacId))
                {
                    continue;
                }
                if (!roomsByHvacId.ContainsKey(hvacId))
                {
                    roomsByHvacId[hvacId] = new List<Room>();
                }
                roomsByHvacId[hvacId].Add(room);
            }
        }

        /// <summary>
        /// The parameter name of the HVAC id by the mapping.
        /// </summary>
        public static string GetHvacIdParameterName(ParameterMappingData parameterMappingData)
        {
            var mapped = parameterMappingData == null ? null : parameterMappingData.GetParameterMapedDataByToolTipName(RoomSpaceGlobalParameters.parameterName_HVACId);
            return mapped != null ? mapped.Name : RoomSpaceGlobalParameters.parameterName_HVACId;
        }

        public static string GetHvacId(Room room, ParameterMappingData parameterMappingData)
        {
            var parameter = room.LookupParameter(GetHvacIdParameterName(parameterMappingData));
            return parameter == null ? null : parameter.AsString();
        }

        /// <summary>
        /// Places a space for the room and counts it; a room that has a space already is logged.
        /// </summary>
        public static int PlaceSpaceForRoom(UIApplication uiApp, int insertedSpaces, Room room, List<DocumentInfo> documentsInformation)
        {
            return PlaceSpaceAtRoom(uiApp.ActiveUIDocument.Document, room) != null ? insertedSpaces + 1 : insertedSpaces;
        }

        /// <summary>
        /// A new space at the room's point, on the room's level and in its phase, with its name,
        /// number and comments; null where a space stands there already.
        /// </summary>
        public static Space PlaceSpaceAtRoom(Document doc, Room room)
        {
            var point = ((LocationPoint)room.Location).Point;
            var phase = PhaseUtils.GetPhase(room);
            if (doc.GetSpaceAtPoint(new XYZ(point.X, point.Y, point.Z + 0.5), phase) != null)
            {
                Logger.Log(string.Format(Localization.GetString("messageSpaceExistsForRoom"), room.Name));
                return null;
            }
            var space = doc.Create.NewSpace(room.Level, phase, new UV(point.X, point.Y));
            AssignRoomNameNumberComments(room, space, doc.DisplayUnitSystem);
            return space;
        }

        /// <summary>
        /// Gives the space the room's name, number and comments.
        /// </summary>
        public static void AssignRoomNameNumberComments(Room room, Space space, DisplayUnit displayUnit)
        {
            foreach (var parameter in new[] { BuiltInParameter.ROOM_NAME, BuiltInParameter.ROOM_NUMBER, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS })
            {
                space.get_Parameter(parameter).Set(room.get_Parameter(parameter).AsString() ?? string.Empty);
            }
        }
    }
}

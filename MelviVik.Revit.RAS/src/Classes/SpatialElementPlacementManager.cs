using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.Common.Controls.DataReader;
using MelviVik.Revit.RAS.Forms;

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

        /// <summary>
        /// A new space at the point on the active plan's level in the phase, with the settings of
        /// SpacePlacementConfiguration.xml; extractedRoom is the room at the point in any document.
        /// spaceWithoutPlacement: the space is not seen where it was picked (unplaced, or picked in an
        /// area plan, which shows areas), so the caller goes on in the floor plan of its level.
        /// </summary>
        public static bool InsertSpace(UIApplication uiApp, XYZ point, out Space spaceCreated, out bool spaceWithoutPlacement, out Room extractedRoom,
            bool a, bool b, Phase phase)
        {
            var doc = uiApp.ActiveUIDocument.Document;
            spaceCreated = doc.Create.NewSpace(((ViewPlan)uiApp.ActiveUIDocument.ActiveView).GenLevel, phase, new UV(point.X, point.Y));
            spaceWithoutPlacement = spaceCreated.Location == null || uiApp.ActiveUIDocument.ActiveView.ViewType == ViewType.AreaPlan;
            extractedRoom = null;
            var probe = new XYZ(point.X, point.Y, point.Z + 0.5);
            foreach (var document in DocumentUtils.GetAllDocuments(doc))
            {
                extractedRoom = extractedRoom ?? SpatialElementUtils.GetRoomAtPointWithPhasePriority(probe, document, phase, DocumentUtils.IsDocumentLinked(document, doc));
            }
            ApplySettings(spaceCreated, "SpacePlacementConfiguration.xml");
            return true;
        }

        /// <summary>
        /// A new room at the point on the active plan's level, with the settings of
        /// RoomPlacementConfiguration.xml; roomWithoutPlacement as spaceWithoutPlacement above.
        /// </summary>
        public static bool InsertRoom(UIApplication uiApp, XYZ point, out Room roomCreated, out bool roomWithoutPlacement, bool a, Phase phase)
        {
            roomCreated = uiApp.ActiveUIDocument.Document.Create.NewRoom(((ViewPlan)uiApp.ActiveUIDocument.ActiveView).GenLevel, new UV(point.X, point.Y));
            roomWithoutPlacement = roomCreated.Location == null || uiApp.ActiveUIDocument.ActiveView.ViewType == ViewType.AreaPlan;
            ApplySettings(roomCreated, "RoomPlacementConfiguration.xml");
            return true;
        }

        static void ApplySettings(Element element, string configurationFile)
        {
            foreach (var row in PlacementSettings.Load(configurationFile).Rows)
            {
                DataReader.SetValue(element.LookupParameter(row.Name), row.Value);
            }
        }
    }
}

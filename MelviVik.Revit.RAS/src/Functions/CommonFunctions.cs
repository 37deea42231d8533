using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Revit.RAS.Forms;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.RAS.Functions
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Places at the point a new room or space like the source, with its values; false where
        /// one already stands there.
        /// </summary>
        public static bool PlaceRoomSpaceCopy(XYZ point, Element source, Document doc, UIApplication uiApp, List<Document> allDocuments)
        {
            var view = uiApp.ActiveUIDocument.ActiveView;
            var level = view.GenLevel;
            var phase = MelviVik.ElementUtils.PhaseUtils.GetPhase(view);
            var pointOnLevel = new XYZ(point.X, point.Y, level.Elevation);
            foreach (var document in allDocuments)
            {
                var isDocumentLinked = MelviVik.ElementUtils.DocumentUtils.IsDocumentLinked(document, doc);
                var existing = source is Space
                    ? (Element)MelviVik.ElementUtils.SpatialElementUtils.GetSpaceAtPointWithPhasePriority(pointOnLevel, document, phase, isDocumentLinked)
                    : MelviVik.ElementUtils.SpatialElementUtils.GetRoomAtPointWithPhasePriority(pointOnLevel, document, phase, isDocumentLinked);
                if (existing != null)
                {
                    return false;
                }
            }

            Element copy;
            if (source is Space)
            {
                copy = doc.Create.NewSpace(level, phase, new UV(point.X, point.Y));
            }
            else
            {
                copy = doc.Create.NewRoom(level, new UV(point.X, point.Y));
                copy.CreatedPhaseId = phase.Id;
            }

            MelviVik.ElementUtils.SpatialElementUtils.MatchSpaceRoomParameters(source, copy);
            return true;
        }

        /// <summary>
        /// Splits each space into one space per level between its level and its upper limit;
        /// counts the new spaces and is true when there are any.
        /// </summary>
        public static bool SpaceDivisionInvokation(Document doc, List<Space> spaces, ref int insertedCount, ref bool linkedFileFoundWithoutBoundaryElements)
        {
            var levels = new List<Level>();
            foreach (var element in new FilteredElementCollector(doc).OfClass(typeof(Level)).ToElements())
            {
                levels.Add((Level)element);
            }

            levels.Sort((a, b) => a.Elevation.CompareTo(b.Elevation));
            var hasLinks = MelviVik.ElementUtils.DocumentUtils.GetLinkedDocuments(doc).Count > 0;
            foreach (var space in spaces)
            {
                var upperLimit = space.UpperLimit;
                var limitOffset = space.LimitOffset;
                var top = upperLimit.Elevation + limitOffset;
                var point = ((LocationPoint)space.Location).Point;
                var phase = MelviVik.ElementUtils.PhaseUtils.GetPhase(space);
                var lower = space;
                foreach (var level in levels)
                {
                    if (level.Elevation <= space.Level.Elevation || level.Elevation >= top)
                    {
                        continue;
                    }

                    // The space below now ends at this level, where the next one begins.
                    lower.UpperLimit = level;
                    lower.LimitOffset = 0;
                    var upper = doc.Create.NewSpace(level, phase, new UV(point.X, point.Y));
                    MelviVik.ElementUtils.SpatialElementUtils.MatchSpaceRoomParameters(space, upper);
                    upper.BaseOffset = 0;
                    insertedCount++;
                    if (hasLinks && upper.Area == 0)
                    {
                        linkedFileFoundWithoutBoundaryElements = true;
                    }

                    lower = upper;
                }

                // The highest one keeps the original's upper limit.
                lower.UpperLimit = upperLimit;
                lower.LimitOffset = limitOffset;
            }

            return insertedCount > 0;
        }

        /// <summary>
        /// The file in the product's data folder that LoadSettingsForm saves the data-load settings to.
        /// </summary>
        public static string DataLoadSettingsFile = "DataLoadSettings.xml";

        /// <summary>
        /// The saved data-load settings; null when none were saved.
        /// </summary>
        public static DataLoadSettings GetDataLoadConfigurationSettings()
        {
            return ApplicationData.DeserializeXml(typeof(DataLoadSettings), DataLoadSettingsFile, true) as DataLoadSettings;
        }

        /// <summary>
        /// The folder of the library (Metric or Imperial by the unit system) and the file in it;
        /// false, with a message when asked, when the file is not there.
        /// </summary>
        public static bool GetInitialDirectoryAndFile(DisplayUnit displayUnit, string fileName, string folderName, string description,
            ref string initialDirectory, ref string file, bool showMessage)
        {
            var library = LibraryUtilities.GetLibraryLocation(displayUnit, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent.LibraryLocation));
            initialDirectory = Path.Combine(library, folderName);
            file = Path.Combine(initialDirectory, fileName);
            if (File.Exists(file))
            {
                return true;
            }
            if (showMessage)
            {
                MessageBox.Show(string.Format(Localization.GetString("messageLibraryFileNotFound"), description, file), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        /// <summary>
        /// True when the message is already due or a linked document that the room may be bounded by
        /// is not set room-bounding.
        /// </summary>
        public static bool CheckIfRoomBoundingForElementIsSet(List<DocumentInfo> documentsInformation, bool roomBindingNotCompleteMessage, Room room)
        {
            return roomBindingNotCompleteMessage || documentsInformation.Any(d => d.LinkInstance != null &&
                d.LinkInstance.Document.GetElement(d.LinkInstance.GetTypeId()).get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger() == 0);
        }
    }
}

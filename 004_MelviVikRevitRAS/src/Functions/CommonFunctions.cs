using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Revit.RAS.Forms;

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

        public static DataLoadSettings GetDataLoadConfigurationSettings()
        {
            throw new NotImplementedException("CommandDataLoadConfigurationn: CommonFunctions.GetDataLoadConfigurationSettings");
        }

        public static bool GetInitialDirectoryAndFile(DisplayUnit displayUnit, string fileName, string folderName, string description,
            ref string initialDirectory, ref string file, bool showMessage)
        {
            throw new NotImplementedException("PlaceSpace: CommonFunctions.GetInitialDirectoryAndFile");
        }

        public static bool CheckIfRoomBoundingForElementIsSet(List<DocumentInfo> documentsInformation, bool roomBindingNotCompleteMessage, Room room)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: CommonFunctions.CheckIfRoomBoundingForElementIsSet");
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace MelviVik.ElementUtils
{
    /// <summary>
    /// Rooms and spaces: finding them at a point and copying their values.
    /// </summary>
    public static class SpatialElementUtils
    {
        /// <summary>
        /// The space at the point in the given phase (matched by name in a linked document), else
        /// in any phase.
        /// </summary>
        public static Space GetSpaceAtPointWithPhasePriority(XYZ point, Document doc, Phase phase, bool isDocumentLinked)
        {
            var documentPhase = GetDocumentPhase(doc, phase, isDocumentLinked);
            return (documentPhase != null ? doc.GetSpaceAtPoint(point, documentPhase) : null) ?? doc.GetSpaceAtPoint(point);
        }

        /// <summary>
        /// The room at the point in the given phase (matched by name in a linked document), else
        /// in any phase.
        /// </summary>
        public static Room GetRoomAtPointWithPhasePriority(XYZ point, Document doc, Phase phase, bool isDocumentLinked)
        {
            var documentPhase = GetDocumentPhase(doc, phase, isDocumentLinked);
            return (documentPhase != null ? doc.GetRoomAtPoint(point, documentPhase) : null) ?? doc.GetRoomAtPoint(point);
        }

        static Phase GetDocumentPhase(Document doc, Phase phase, bool isDocumentLinked)
        {
            if (phase == null || !isDocumentLinked)
            {
                return phase;
            }

            return doc.Phases.Cast<Phase>().FirstOrDefault(p => p.Name == phase.Name);
        }

        /// <summary>
        /// Copies the values of a room or space onto another, the number left as it is.
        /// </summary>
        public static void MatchSpaceRoomParameters(Element source, Element target)
        {
            MatchSpaceRoomParameters(source, target, true, false, true);
        }

        /// <summary>
        /// Copies every writable value of source that target has under the same name and storage
        /// type; name, number and comments only where asked.
        /// </summary>
        public static void MatchSpaceRoomParameters(Element source, Element target, bool copyName, bool copyNumber, bool copyComments)
        {
            var skipped = new List<BuiltInParameter>();
            if (!copyName) skipped.Add(BuiltInParameter.ROOM_NAME);
            if (!copyNumber) skipped.Add(BuiltInParameter.ROOM_NUMBER);
            if (!copyComments) skipped.Add(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);

            foreach (Parameter sourceParameter in source.Parameters)
            {
                var internalDefinition = sourceParameter.Definition as InternalDefinition;
                if (!sourceParameter.HasValue || (internalDefinition != null && skipped.Contains(internalDefinition.BuiltInParameter)))
                {
                    continue;
                }

                var targetParameter = target.LookupParameter(sourceParameter.Definition.Name);
                if (targetParameter == null || targetParameter.IsReadOnly || targetParameter.StorageType != sourceParameter.StorageType)
                {
                    continue;
                }

                switch (sourceParameter.StorageType)
                {
                    case StorageType.String: targetParameter.Set(sourceParameter.AsString()); break;
                    case StorageType.Double: targetParameter.Set(sourceParameter.AsDouble()); break;
                    case StorageType.Integer: targetParameter.Set(sourceParameter.AsInteger()); break;
                    case StorageType.ElementId: targetParameter.Set(sourceParameter.AsElementId()); break;
                }
            }
        }

        /// <summary>
        /// Adds the document's spaces to the list and returns it.
        /// </summary>
        public static List<Element> ExtractExistingSpaces(Document doc, List<Element> spaces)
        {
            spaces.AddRange(new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_MEPSpaces).WhereElementIsNotElementType().ToElements().OfType<Space>());
            return spaces;
        }
    }
}

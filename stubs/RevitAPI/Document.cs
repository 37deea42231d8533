// Stand-in for the CAD host's document (Autodesk.Revit.DB.Document) and its creation API
// (Autodesk.Revit.Creation.Document): elements by id, deletion, phases, warnings, rooms, spaces, areas.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    /// <summary>A model: its elements by id and the state that transactions restore on rollback.</summary>
    public partial class Document
    {
        /// <summary>What a rollback restores (elements are restored field by field as well).</summary>
        internal class ModelState
        {
            public SortedDictionary<int, Element> Elements = new SortedDictionary<int, Element>();
            public List<FailureMessage> Warnings = new List<FailureMessage>();
            public List<ElementId[]> SolidCuts = new List<ElementId[]>();
            public List<ElementId[]> VoidCuts = new List<ElementId[]>();
        }

        internal ModelState state = new ModelState();
        internal int nextId = 1000;
        internal Transaction openTransaction;
        internal View activeView;
        internal List<ElementId> selectedIds = new List<ElementId>();
        internal Queue<object> picks = new Queue<object>();
        readonly ApplicationServices.Application _application;

        public string PathName { get; }
        public string Title => Path.GetFileNameWithoutExtension(PathName);
        public DisplayUnit DisplayUnitSystem { get; }
        public bool IsLinked { get; internal set; }
        public bool IsModifiable => openTransaction != null;
        public ApplicationServices.Application Application => _application;
        public Creation.Document Create => new Creation.Document(this);
        public Settings Settings { get; } = new Settings();
        public BindingMap ParameterBindings { get; }
        public PhaseArray Phases => new PhaseArray(Elements.OfType<Phase>().ToList());
        public View ActiveView => activeView;

        internal IEnumerable<Element> Elements => state.Elements.Values;
        internal Phase LastPhase => Elements.OfType<Phase>().LastOrDefault();

        public Element GetElement(ElementId id) => id != null && state.Elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(Reference reference) => GetElement(reference?.ElementId);
        public Element GetElement(string uniqueId) => Elements.FirstOrDefault(e => e.UniqueId == uniqueId);

        /// <summary>Deletes the element and what depends on it (hosted instances, elements of a deleted level or type).</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            var element = GetElement(elementId) ?? throw new Exceptions.ArgumentException("The element " + elementId + " is not in the document.");
            var deleted = new List<Element> { element };
            for (var added = true; added;)
            {
                var more = Elements.Where(e => !deleted.Contains(e) && deleted.Any(d => e.DependsOn(d.Id))).ToList();
                deleted.AddRange(more);
                added = more.Count > 0;
            }
            foreach (var e in deleted) state.Elements.Remove(e.Id.IntegerValue);
            return deleted.Select(e => e.Id).ToList();
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            var deleted = new List<ElementId>();
            foreach (var id in elementIds.ToList())
            {
                if (GetElement(id) != null) deleted.AddRange(Delete(id));
            }
            return deleted;
        }

        /// <summary>Posts a warning to the open transaction; its failures preprocessor sees it on Commit.</summary>
        public void PostFailure(FailureMessage failure)
        {
            if (openTransaction == null) throw new Exceptions.InvalidOperationException("Failures can be posted only inside a transaction.");
            state.Warnings.Add(failure);
        }

        /// <summary>The room whose region holds the point, in the phase (the last phase when none is given).</summary>
        public Room GetRoomAtPoint(XYZ point) => SpatialElementAt<Room>(point, LastPhase);
        public Room GetRoomAtPoint(XYZ point, Phase phase) => SpatialElementAt<Room>(point, phase);
        public Space GetSpaceAtPoint(XYZ point) => SpatialElementAt<Space>(point, LastPhase);
        public Space GetSpaceAtPoint(XYZ point, Phase phase) => SpatialElementAt<Space>(point, phase);

        internal bool Contains(Element element) => state.Elements.TryGetValue(element.Id.IntegerValue, out var e) && e == element;

        internal T AddElement<T>(T element) where T : Element
        {
            element.doc = this;
            element.id = new ElementId(nextId++);
            element.uniqueId = System.Guid.NewGuid() + "-" + element.id.IntegerValue.ToString("x8");
            state.Elements[element.id.IntegerValue] = element;
            ParameterBindings.ApplyTo(element);
            return element;
        }

        /// <summary>The placed room, space or area of the phase (any with none) whose region holds the point.</summary>
        internal T SpatialElementAt<T>(XYZ point, Phase phase) where T : SpatialElement =>
            Elements.OfType<T>().FirstOrDefault(s => (phase == null || s.createdPhaseId == phase.Id) && s.IsPointInside(point));
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>Creates rooms, spaces, areas and area boundary lines in a document.</summary>
    public partial class Document
    {
        readonly DB.Document _doc;

        internal Document(DB.Document document)
        {
            _doc = document;
        }

        /// <summary>A room at the point of the level, in the project's last phase.</summary>
        public Room NewRoom(Level level, UV point) => Place(new Room(level), _doc.LastPhase, point);
        /// <summary>An unplaced room of the phase.</summary>
        public Room NewRoom(Phase phase) => Place(new Room(null), phase, null);
        public Space NewSpace(Level level, UV point) => Place(new Space(level), _doc.LastPhase, point);
        public Space NewSpace(Level level, Phase phase, UV point) => Place(new Space(level), phase, point);
        public Space NewSpace(Phase phase) => Place(new Space(null), phase, null);

        /// <summary>An area of the area plan's scheme and level at the point.</summary>
        public Area NewArea(ViewPlan areaView, UV point) => Place(new Area(AreaView(areaView)), null, point);

        public ModelCurve NewAreaBoundaryLine(SketchPlane sketchPlane, Curve geometryCurve, ViewPlan areaView) =>
            _doc.AddElement(new ModelCurve
            {
                GeometryCurve = geometryCurve, sketchPlaneId = sketchPlane.Id, areaSchemeId = AreaView(areaView).areaSchemeId, levelId = areaView.GenLevel.Id,
            });

        static ViewPlan AreaView(ViewPlan view) =>
            view != null && view.ViewType == ViewType.AreaPlan ? view : throw new Exceptions.ArgumentException("The view is not an area plan.");

        /// <summary>Numbers the element after the highest number of its kind and warns when a placed one is not enclosed.</summary>
        T Place<T>(T element, Phase phase, UV point) where T : SpatialElement
        {
            var numbers = _doc.Elements.OfType<T>().Select(e => int.TryParse(e.Number, out var n) ? n : 0);
            element.get_Parameter(BuiltInParameter.ROOM_NUMBER).value = (numbers.DefaultIfEmpty(0).Max() + 1).ToString();
            element.createdPhaseId = phase?.Id ?? ElementId.InvalidElementId;
            _doc.AddElement(element);
            if (point != null) element.location = new LocationPoint(new XYZ(point.U, point.V, element.Level.Elevation));
            if (point != null && element.Face() == null && _doc.IsModifiable)
                _doc.PostFailure(new FailureMessage(BuiltInFailures.RoomFailures.RoomNotEnclosed).SetFailingElement(element.Id));
            return element;
        }
    }
}

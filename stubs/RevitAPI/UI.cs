// Stand-in for the CAD host's UI API (Autodesk.Revit.UI, Autodesk.Revit.UI.Selection): the application and
// document as the user works them, commands, and a selection whose picks come from a queue that the test or
// the host example fills (an empty queue is the user pressing Esc).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>What the host hands a command.</summary>
    public partial class ExternalCommandData
    {
        public UIApplication Application { get; set; }
        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    /// <summary>The running application with its active document.</summary>
    public partial class UIApplication
    {
        readonly ApplicationServices.Application _application;
        readonly Document _active;

        /// <summary>The active document is the first open document that is not a link.</summary>
        public UIApplication(ApplicationServices.Application application)
        {
            _application = application;
        }

        public ApplicationServices.Application Application => _application;

        public UIDocument ActiveUIDocument
        {
            get
            {
                var doc = _active ?? _application.documents.FirstOrDefault(d => !d.IsLinked);
                return doc == null ? null : new UIDocument(doc);
            }
        }
    }

    /// <summary>A document as shown to the user; every UIDocument of a document shares its selection and picks.</summary>
    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        public global::Autodesk.Revit.UI.Selection.Selection Selection => new global::Autodesk.Revit.UI.Selection.Selection(Document);

        /// <summary>The view shown; it cannot change while a transaction is open.</summary>
        public View ActiveView
        {
            get => Document.activeView;
            set
            {
                if (Document.IsModifiable) throw new Exceptions.InvalidOperationException("The active view cannot change while a transaction is open.");
                if (value == null || value.Document != Document) throw new Exceptions.ArgumentException("The view is not a view of this document.");
                Document.activeView = value;
            }
        }
    }

    /// <summary>The application as an add-in sees it at start-up.</summary>
    public partial class UIControlledApplication
    {
        public ApplicationServices.ControlledApplication ControlledApplication { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Nothing = 0,
        Element = 1,
        PointOnElement = 2,
        Edge = 3,
        Face = 4,
        LinkedElement = 5,
    }

    [System.Flags]
    public enum ObjectSnapTypes
    {
        None = 0,
        Endpoints = 1,
        Midpoints = 2,
        Nearest = 4,
        Intersections = 16,
    }

    /// <summary>Decides which elements and references a pick may take.</summary>
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>The selected elements of a document and the user's picks, taken from the document's pick queue.</summary>
    public partial class Selection
    {
        readonly Document _doc;

        internal Selection(Document document)
        {
            _doc = document;
        }

        /// <summary>The selected elements that still exist.</summary>
        public ICollection<ElementId> GetElementIds() => _doc.selectedIds.Where(id => _doc.GetElement(id) != null).ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => _doc.selectedIds = elementIds.ToList();

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null);

        /// <summary>The next queued pick that the filter allows; refused picks and points are passed over.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter)
        {
            while (true)
            {
                if (Next() is Reference reference && Allowed(reference, objectType, selectionFilter)) return reference;
            }
        }

        /// <summary>The next queued point; picks of elements are passed over.</summary>
        public XYZ PickPoint(ObjectSnapTypes snapSettings)
        {
            while (true)
            {
                if (Next() is XYZ point) return point;
            }
        }

        bool Allowed(Reference reference, ObjectType objectType, ISelectionFilter filter)
        {
            var element = _doc.GetElement(reference);
            if (element == null || (objectType == ObjectType.LinkedElement) != (reference.LinkedElementId != ElementId.InvalidElementId)) return false;
            if (filter == null) return true;
            return filter.AllowElement(element) && (objectType == ObjectType.Element || filter.AllowReference(reference, reference.GlobalPoint));
        }

        object Next()
        {
            if (_doc.picks.Count == 0) throw new Exceptions.OperationCanceledException("The user cancelled the pick.");
            return _doc.picks.Dequeue();
        }
    }
}

// Model building for the tests and the host example: the plain creation members that stand where the host's
// own UI would build a model (documents, levels, phases, area schemes, plan views, wall types, enclosed
// regions of walls, family symbols and instances, links), the host's start-up objects, and the queue
// of the user's picks that Selection takes from.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>The height of walls that AddEnclosedRegion makes without one given, in feet.</summary>
        public const double DefaultWallHeight = 10.0;

        /// <summary>An empty document; it is opened in the application (a new one when none is given).</summary>
        public Document(string pathName, DisplayUnit units, ApplicationServices.Application application = null)
        {
            PathName = pathName;
            DisplayUnitSystem = units;
            ParameterBindings = new BindingMap(this);
            _application = application ?? new ApplicationServices.Application();
            _application.documents.Add(this);
        }

        /// <summary>A closed outline of walls on the level, one per edge (an edge that already has a wall of
        /// the level keeps it), of the default type and height. Rooms and spaces inside take this outline.</summary>
        public IList<Wall> AddEnclosedRegion(Level level, params XYZ[] outline) => AddEnclosedRegion(level, DefaultWallHeight, null, outline);

        public IList<Wall> AddEnclosedRegion(Level level, double wallHeight, WallType wallType, params XYZ[] outline)
        {
            wallType = wallType ?? Elements.OfType<WallType>().FirstOrDefault(t => t.Name == "Generic - 200mm")
                ?? WallType.Create(this, "Generic - 200mm", 200 / 304.8, WallFunction.Interior);
            var walls = new List<Wall>();
            XYZ At(XYZ p) => new XYZ(p.X, p.Y, level.Elevation);
            bool Joins(Wall w, XYZ p, XYZ q) => w.Line.GetEndPoint(0).IsAlmostEqualTo(p, 1e-6) && w.Line.GetEndPoint(1).IsAlmostEqualTo(q, 1e-6);
            for (var i = 0; i < outline.Length; i++)
            {
                XYZ a = At(outline[i]), b = At(outline[(i + 1) % outline.Length]);
                var wall = Elements.OfType<Wall>().FirstOrDefault(w => w.LevelId == level.Id && (Joins(w, a, b) || Joins(w, b, a)));
                walls.Add(wall ?? AddElement(new Wall(Line.CreateBound(a, b), wallHeight) { levelId = level.Id, typeId = wallType.Id, createdPhaseId = LastPhaseId }));
            }
            return walls;
        }

        /// <summary>A door or window (by the symbol's category) hosted in the wall at the point.</summary>
        public FamilyInstance AddHostedInstance(FamilySymbol symbol, Wall host, XYZ point, double width, double height) =>
            AddElement(new FamilyInstance(point, width, height) { typeId = symbol.Id, hostId = host.Id, levelId = host.LevelId, createdPhaseId = LastPhaseId });

        /// <summary>A free-standing instance on the level at the point (width and height 0).</summary>
        public FamilyInstance AddInstance(FamilySymbol symbol, Level level, XYZ point) =>
            AddElement(new FamilyInstance(point, 0, 0) { typeId = symbol.Id, levelId = level.Id, createdPhaseId = LastPhaseId });

        /// <summary>Links the document at the same coordinates; a room-bounding link's walls bound this document's rooms and spaces.</summary>
        public RevitLinkInstance AddLink(Document linkedDocument, bool roomBounding)
        {
            linkedDocument.IsLinked = true;
            var type = AddElement(new RevitLinkType(roomBounding) { name = linkedDocument.Title });
            return AddElement(new RevitLinkInstance { linked = linkedDocument, typeId = type.Id, name = linkedDocument.Title });
        }

        ElementId LastPhaseId => LastPhase?.Id ?? ElementId.InvalidElementId;
    }

    public partial class Level
    {
        /// <summary>A level at the elevation, named "Level n".</summary>
        public static Level Create(Document document, double elevation)
        {
            var level = new Level { name = "Level " + (document.Elements.OfType<Level>().Count() + 1) };
            level.get_Parameter(BuiltInParameter.LEVEL_ELEV).value = elevation;
            return document.AddElement(level);
        }
    }

    public partial class Phase
    {
        /// <summary>A phase after the existing ones.</summary>
        public static Phase Create(Document document, string name) => document.AddElement(new Phase { name = name });
    }

    public partial class AreaScheme
    {
        public static AreaScheme Create(Document document, string name, bool isGrossBuildingArea) =>
            document.AddElement(new AreaScheme { name = name, IsGrossBuildingArea = isGrossBuildingArea });
    }

    public partial class ViewPlan
    {
        /// <summary>A floor plan or an area plan (of the scheme) of the level, named after it, showing the last phase.</summary>
        public static ViewPlan Create(Document document, Level level, ViewType viewType, AreaScheme areaScheme = null)
        {
            if (viewType == ViewType.AreaPlan && areaScheme == null) throw new Exceptions.ArgumentException("An area plan needs an area scheme.");
            var view = new ViewPlan { name = level.Name, viewType = viewType, levelId = level.Id, areaSchemeId = areaScheme?.Id ?? ElementId.InvalidElementId };
            view.get_Parameter(BuiltInParameter.VIEW_PHASE).value = document.LastPhase?.Id ?? ElementId.InvalidElementId;
            return document.AddElement(view);
        }
    }

    public partial class WallType
    {
        /// <summary>A wall type of the width (feet) and function.</summary>
        public static WallType Create(Document document, string name, double width, WallFunction function)
        {
            var type = new WallType { name = name };
            type.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).value = width;
            type.Function = function;
            return document.AddElement(type);
        }
    }

    public partial class FamilySymbol
    {
        /// <summary>A type of a new family of the category; hasVoid makes its instances able to cut others with a void.</summary>
        public static FamilySymbol Create(Document document, BuiltInCategory category, string familyName, string typeName, bool hasVoid = false)
        {
            var family = document.AddElement(new Family { name = familyName, category = category });
            return document.AddElement(new FamilySymbol { name = typeName, familyId = family.Id, hasVoid = hasVoid });
        }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>An application whose active document is the one given.</summary>
        public UIApplication(Document activeDocument) : this(activeDocument.Application)
        {
            _active = activeDocument;
        }
    }

    public partial class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }
    }

    public partial class UIControlledApplication
    {
        public UIControlledApplication(ApplicationServices.Application application)
        {
            ControlledApplication = new ApplicationServices.ControlledApplication(application);
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public partial class Selection
    {
        /// <summary>How many picks are still queued.</summary>
        public int QueuedPickCount => _doc.picks.Count;

        /// <summary>Queues a click on the element (at the point, when given).</summary>
        public void QueuePick(Element element, XYZ point = null) => _doc.picks.Enqueue(new Reference(element) { GlobalPoint = point });

        /// <summary>Queues a click that yields this reference (for example one into a linked document).</summary>
        public void QueuePick(Reference reference) => _doc.picks.Enqueue(reference);

        public void QueuePoint(XYZ point) => _doc.picks.Enqueue(point);
    }
}

// Stand-in for the CAD host's element model (Autodesk.Revit.DB): ids, elements, references, categories,
// element sets, levels, phases, views, area schemes, sketch planes, lines, walls, families and links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The id of an element (or of a category: the built-in category value), equal by value.</summary>
    public partial class ElementId
    {
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public ElementId(BuiltInCategory category) : this((int)category)
        {
        }

        public int IntegerValue { get; }
        public static ElementId InvalidElementId => new ElementId(-1);

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public override string ToString() => IntegerValue.ToString();
    }

    /// <summary>An element of a document with its parameters.</summary>
    public partial class Element
    {
        internal Document doc;
        internal ElementId id;
        internal string uniqueId;
        internal string name = "";
        internal List<Parameter> parameters = new List<Parameter>();
        internal ElementId levelId = ElementId.InvalidElementId;
        internal ElementId typeId = ElementId.InvalidElementId;
        internal ElementId createdPhaseId = ElementId.InvalidElementId;
        internal Location location;

        public Document Document => doc;
        public ElementId Id => id;
        public string UniqueId => uniqueId;
        public virtual string Name { get => name; set => name = value; }
        public Category Category => Bic == BuiltInCategory.INVALID ? null : doc.Settings.Categories[Bic];
        public ElementId LevelId => levelId;
        public ElementId CreatedPhaseId { get => createdPhaseId; set => createdPhaseId = value; }
        public Location Location => location;
        public bool IsValidObject => doc != null && doc.Contains(this);
        public ParameterSet Parameters => new ParameterSet(parameters);

        internal virtual BuiltInCategory Bic => BuiltInCategory.INVALID;
        internal virtual bool HasSolid => false;

        public ElementId GetTypeId() => typeId;
        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId == BuiltInParameter.INVALID ? null : parameters.Find(p => ((InternalDefinition)p.Definition).BuiltInParameter == parameterId);
        public Parameter LookupParameter(string name) => parameters.Find(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();

        /// <summary>True when deleting the element with this id deletes this element too.</summary>
        internal virtual bool DependsOn(ElementId other) => levelId == other || typeId == other;

        internal void Add(BuiltInParameter bip, object value = null, bool readOnly = false) =>
            parameters.Add(new Parameter(this, BuiltInParameters.Get(bip), readOnly, value));

        /// <summary>Adds a parameter read from (and, with a setter, written to) the element's own state.</summary>
        internal void AddComputed(BuiltInParameter bip, Func<object> getter, Action<object> setter = null) =>
            parameters.Add(new Parameter(this, BuiltInParameters.Get(bip), setter == null, null, getter, setter));

        internal double Double(BuiltInParameter bip) => get_Parameter(bip).AsDouble();
    }

    /// <summary>A type (wall type, family symbol, link type).</summary>
    public partial class ElementType : Element
    {
    }

    /// <summary>Points at an element (or, in a linked document, at the link and the element in it).</summary>
    public partial class Reference
    {
        public Reference(Element element)
        {
            ElementId = element.Id;
        }

        public ElementId ElementId { get; private set; }
        public ElementId LinkedElementId { get; private set; } = ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; internal set; }

        /// <summary>This reference to an element of a linked document, seen through the link instance.</summary>
        public Reference CreateLinkReference(RevitLinkInstance revitLinkInstance) =>
            new Reference(revitLinkInstance) { LinkedElementId = ElementId, GlobalPoint = GlobalPoint };
    }

    public partial class Category
    {
        internal Category(BuiltInCategory bic, string name, bool allowsBoundParameters)
        {
            BuiltInCategory = bic;
            Name = name;
            AllowsBoundParameters = allowsBoundParameters;
        }

        public ElementId Id => new ElementId(BuiltInCategory);
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }
        public bool AllowsBoundParameters { get; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories[categoryId];
    }

    /// <summary>The categories of a document.</summary>
    public partial class Categories : IEnumerable<Category>
    {
        readonly List<Category> _items = new[]
        {
            (BuiltInCategory.OST_Walls, "Walls", true), (BuiltInCategory.OST_Windows, "Windows", true), (BuiltInCategory.OST_Doors, "Doors", true),
            (BuiltInCategory.OST_Floors, "Floors", true), (BuiltInCategory.OST_Lines, "Lines", false), (BuiltInCategory.OST_AreaSchemes, "Area Schemes", false),
            (BuiltInCategory.OST_AreaSchemeLines, "Area Boundary", false), (BuiltInCategory.OST_GenericModel, "Generic Models", true),
            (BuiltInCategory.OST_Rooms, "Rooms", true), (BuiltInCategory.OST_Levels, "Levels", true), (BuiltInCategory.OST_Views, "Views", true),
            (BuiltInCategory.OST_Phases, "Phases", false), (BuiltInCategory.OST_RvtLinks, "RVT Links", true), (BuiltInCategory.OST_Areas, "Areas", true),
            (BuiltInCategory.OST_MEPSpaces, "Spaces", true),
        }.Select(c => new Category(c.Item1, c.Item2, c.Item3)).ToList();

        internal Categories()
        {
        }

        /// <summary>The category, or null when the document has none of that id.</summary>
        public Category this[BuiltInCategory categoryId] => _items.Find(c => c.BuiltInCategory == categoryId);
        public Category this[string name] => _items.Find(c => c.Name == name);
        public int Size => _items.Count;
        public IEnumerator<Category> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A set of categories, unique by id.</summary>
    public partial class CategorySet : IEnumerable<Category>
    {
        readonly List<Category> _items = new List<Category>();

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Contains(Category item) => item != null && _items.Exists(c => c.Id == item.Id);
        public IEnumerator<Category> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Insert(Category item)
        {
            if (item == null || Contains(item)) return false;
            _items.Add(item);
            return true;
        }
    }

    /// <summary>A set of elements.</summary>
    public partial class ElementSet : IEnumerable<Element>
    {
        readonly List<Element> _items = new List<Element>();

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public bool Contains(Element item) => _items.Contains(item);
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Insert(Element item)
        {
            if (item == null || Contains(item)) return false;
            _items.Add(item);
            return true;
        }
    }

    public partial class Settings
    {
        internal Settings()
        {
        }

        public Categories Categories { get; } = new Categories();
    }

    public partial class Level : Element
    {
        internal Level()
        {
            AddComputed(BuiltInParameter.DATUM_TEXT, () => name, v => name = (string)v);
            Add(BuiltInParameter.LEVEL_ELEV, 0.0);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Levels;
        public double Elevation { get => Double(BuiltInParameter.LEVEL_ELEV); set => get_Parameter(BuiltInParameter.LEVEL_ELEV).Set(value); }
    }

    public partial class Phase : Element
    {
        internal override BuiltInCategory Bic => BuiltInCategory.OST_Phases;
    }

    /// <summary>The phases of a document, in time order.</summary>
    public partial class PhaseArray : IEnumerable<Phase>
    {
        readonly List<Phase> _items;

        internal PhaseArray(List<Phase> items)
        {
            _items = items;
        }

        public int Size => _items.Count;
        public Phase get_Item(int index) => _items[index];
        public IEnumerator<Phase> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class View : Element
    {
        internal ViewType viewType;
        internal List<ElementId> hiddenCategories = new List<ElementId>();

        internal View()
        {
            AddComputed(BuiltInParameter.VIEW_NAME, () => name, v => name = (string)v);
            Add(BuiltInParameter.VIEW_PHASE, ElementId.InvalidElementId);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Views;
        public ViewType ViewType => viewType;
        public Level GenLevel => doc.GetElement(levelId) as Level;

        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

        /// <summary>
        /// Works with no open transaction; the host refuses changes to a document, view settings
        /// included, outside a transaction.
        /// </summary>
        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            hiddenCategories.Remove(categoryId);
            if (hide) hiddenCategories.Add(categoryId);
        }
    }

    public partial class ViewPlan : View
    {
        internal ElementId areaSchemeId = ElementId.InvalidElementId;

        public AreaScheme AreaScheme => doc.GetElement(areaSchemeId) as AreaScheme;
    }

    public partial class AreaScheme : Element
    {
        internal override BuiltInCategory Bic => BuiltInCategory.OST_AreaSchemes;
        public bool IsGrossBuildingArea { get; internal set; }
    }

    public partial class SketchPlane : Element
    {
        Plane _plane;

        /// <summary>
        /// Adds the element whether or not a transaction is open, unlike the host, which refuses
        /// element creation outside a transaction.
        /// </summary>
        public static SketchPlane Create(Document document, Plane plane) => document.AddElement(new SketchPlane { _plane = plane });

        public static SketchPlane Create(Document document, ElementId levelId) =>
            document.AddElement(new SketchPlane { _plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, ((Level)document.GetElement(levelId)).Elevation)), levelId = levelId });

        public Plane GetPlane() => _plane;
    }

    /// <summary>A line element; area boundary lines are model curves of an area scheme on a level.</summary>
    public partial class ModelCurve : Element
    {
        internal ElementId areaSchemeId;
        internal ElementId sketchPlaneId;

        /// <summary>
        /// Every model curve reports the area boundary category here; in the host a model curve's
        /// category follows its kind, so plain model lines are in Lines.
        /// </summary>
        internal override BuiltInCategory Bic => BuiltInCategory.OST_AreaSchemeLines;
        public Curve GeometryCurve { get; internal set; }
        public SketchPlane SketchPlane => doc.GetElement(sketchPlaneId) as SketchPlane;
    }

    public partial class WallType : ElementType
    {
        internal WallType()
        {
            Add(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, 0.0, true);
            Add(BuiltInParameter.FUNCTION_PARAM, 0);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Walls;
        public double Width => Double(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
        public WallFunction Function { get => (WallFunction)get_Parameter(BuiltInParameter.FUNCTION_PARAM).AsInteger(); set => get_Parameter(BuiltInParameter.FUNCTION_PARAM).Set((int)value); }
    }

    /// <summary>A straight wall on a level; it bounds rooms and spaces while Room Bounding is on.</summary>
    public partial class Wall : Element
    {
        internal Wall(Line line, double height)
        {
            location = new LocationCurve(line);
            Add(BuiltInParameter.WALL_USER_HEIGHT_PARAM, height);
            Add(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, 1);
            Add(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Walls;
        internal override bool HasSolid => true;
        internal Line Line => (Line)((LocationCurve)location).Curve;
        internal double Bottom => ((Level)doc.GetElement(levelId)).Elevation;
        internal double Top => Bottom + Double(BuiltInParameter.WALL_USER_HEIGHT_PARAM);

        public WallType WallType => (WallType)doc.GetElement(typeId);
        public double Width => WallType.Width;

        /// <summary>The side the wall faces: left of its line, outward for a wall drawn clockwise.</summary>
        public XYZ Orientation => XYZ.BasisZ.CrossProduct(Line.Direction);
    }

    public partial class Family : Element
    {
        internal BuiltInCategory category;

        public Category FamilyCategory => doc.Settings.Categories[category];
    }

    public partial class FamilySymbol : ElementType
    {
        internal ElementId familyId;
        internal bool hasVoid;

        internal override BuiltInCategory Bic => Family.category;
        internal override bool DependsOn(ElementId other) => familyId == other;
        public Family Family => (Family)doc.GetElement(familyId);
        public string FamilyName => Family.Name;
    }

    /// <summary>A placed family symbol, free-standing or hosted in a wall.</summary>
    public partial class FamilyInstance : Element
    {
        internal ElementId hostId = ElementId.InvalidElementId;

        internal FamilyInstance(XYZ point, double width, double height)
        {
            location = new LocationPoint(point);
            Add(BuiltInParameter.FAMILY_WIDTH_PARAM, width);
            Add(BuiltInParameter.FAMILY_HEIGHT_PARAM, height);
            Add(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
        }

        internal override BuiltInCategory Bic => Symbol.Bic;
        internal override bool HasSolid => true;
        internal override bool DependsOn(ElementId other) => base.DependsOn(other) || hostId == other;

        public FamilySymbol Symbol => (FamilySymbol)doc.GetElement(typeId);
        public Element Host => doc.GetElement(hostId);

        /// <summary>The host wall's orientation for a hosted instance, else the Y axis.</summary>
        public XYZ FacingOrientation => Host is Wall wall ? wall.Orientation : XYZ.BasisY;
        public XYZ HandOrientation => Host is Wall wall ? wall.Line.Direction : XYZ.BasisX;

        /// <summary>The room on the side opposite the facing, in the last phase.</summary>
        public Architecture.Room FromRoom => get_FromRoom(doc.LastPhase);
        /// <summary>The room on the facing side, in the last phase.</summary>
        public Architecture.Room ToRoom => get_ToRoom(doc.LastPhase);
        public Architecture.Room get_FromRoom(Phase phase) => Side<Architecture.Room>(-1, phase);
        public Architecture.Room get_ToRoom(Phase phase) => Side<Architecture.Room>(1, phase);

        /// <summary>The room (space) the instance stands in; for a hosted one, that on its facing side.</summary>
        public Architecture.Room Room => Side<Architecture.Room>(1, doc.LastPhase);
        public Mechanical.Space Space => Side<Mechanical.Space>(1, doc.LastPhase);

        T Side<T>(int side, Phase phase) where T : SpatialElement
        {
            var offset = Host is Wall wall ? wall.Width / 2 + 0.01 : 0;
            return doc.SpatialElementAt<T>(((LocationPoint)location).Point + FacingOrientation * (side * offset) + new XYZ(0, 0, 0.01), phase);
        }
    }

    /// <summary>The type of a link; its Room Bounding decides whether the linked walls bound host rooms and spaces.</summary>
    public partial class RevitLinkType : ElementType
    {
        internal RevitLinkType(bool roomBounding)
        {
            Add(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, roomBounding ? 1 : 0);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_RvtLinks;
    }

    /// <summary>A linked document placed in the host at the same coordinates.</summary>
    public partial class RevitLinkInstance : Element
    {
        internal Document linked;

        internal override BuiltInCategory Bic => BuiltInCategory.OST_RvtLinks;
        internal bool RoomBounding => doc.GetElement(typeId).get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger() == 1;
        public Document GetLinkDocument() => linked;
    }
}

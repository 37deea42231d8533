// Stand-in for the CAD host's element queries (Autodesk.Revit.DB): FilteredElementCollector and the filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The elements of a document that pass every filter applied; at least one is needed.</summary>
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        readonly Document _doc;
        readonly List<ElementFilter> _filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document)
        {
            _doc = document;
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));
        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementIsElementTypeFilter());

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _filters.Add(filter);
            return this;
        }

        public IList<Element> ToElements() => Query().ToList();
        public ICollection<ElementId> ToElementIds() => Query().Select(e => e.Id).ToList();
        public Element FirstElement() => Query().FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Query().Count();
        public IEnumerator<Element> GetEnumerator() => Query().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IEnumerable<Element> Query()
        {
            if (_filters.Count == 0) throw new Exceptions.InvalidOperationException("The collector has no filter applied.");
            return _doc.Elements.Where(e => _filters.All(f => f.PassesElement(e))).ToList();
        }
    }

    /// <summary>A test that elements pass or fail; an inverted filter passes what the test fails.</summary>
    public abstract partial class ElementFilter
    {
        internal bool inverted;

        public bool Inverted => inverted;
        public bool PassesElement(Element element) => Passes(element) != inverted;
        internal abstract bool Passes(Element element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        readonly ElementId _categoryId;

        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false)
        {
        }

        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false)
        {
        }

        public ElementCategoryFilter(ElementId categoryId, bool inverted)
        {
            _categoryId = categoryId;
            this.inverted = inverted;
        }

        internal override bool Passes(Element element) => element.Category?.Id == _categoryId;
    }

    /// <summary>Passes elements of a class; Room, Space and Area are not classes of the host's model (use SpatialElement).</summary>
    public partial class ElementClassFilter : ElementFilter
    {
        readonly Type _type;

        public ElementClassFilter(Type type) : this(type, false)
        {
        }

        public ElementClassFilter(Type type, bool inverted)
        {
            // Revit refuses more such types than these three, among them the room, space and area
            // tags; this stub accepts those.
            if (type == typeof(Architecture.Room) || type == typeof(Mechanical.Space) || type == typeof(Area))
                throw new Exceptions.ArgumentException("Input type " + type.FullName + " is not a class of the host's model. Try SpatialElement and filter the results.");
            _type = type;
            this.inverted = inverted;
        }

        internal override bool Passes(Element element) => _type.IsInstanceOfType(element);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter() : this(false)
        {
        }

        public ElementIsElementTypeFilter(bool inverted)
        {
            this.inverted = inverted;
        }

        internal override bool Passes(Element element) => element is ElementType;
    }

    public partial class ElementLevelFilter : ElementFilter
    {
        readonly ElementId _levelId;

        public ElementLevelFilter(ElementId levelId)
        {
            _levelId = levelId;
        }

        internal override bool Passes(Element element) => element.LevelId == _levelId;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        readonly List<ElementFilter> _filters;

        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : this(new List<ElementFilter> { filter1, filter2 })
        {
        }

        public LogicalOrFilter(IList<ElementFilter> filters)
        {
            _filters = filters.ToList();
        }

        internal override bool Passes(Element element) => _filters.Any(f => f.PassesElement(element));
    }

    /// <summary>Passes areas.</summary>
    public partial class AreaFilter : ElementFilter
    {
        internal override bool Passes(Element element) => element is Area;
    }
}

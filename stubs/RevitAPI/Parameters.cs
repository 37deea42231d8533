// Stand-in for the CAD host's parameter API (Autodesk.Revit.DB): type ids, definitions, parameters with
// storage, read-only flag, get/set and display strings, and the table of built-in parameters the model carries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    /// <summary>An identifier of a spec (data type) or a parameter group, equal by its TypeId.</summary>
    public partial class ForgeTypeId
    {
        internal static readonly Dictionary<string, string> Labels = new Dictionary<string, string>();

        public ForgeTypeId() : this("")
        {
        }

        public ForgeTypeId(string typeId)
        {
            TypeId = typeId ?? "";
        }

        public string TypeId { get; }

        public bool Empty() => TypeId.Length == 0;

        internal static ForgeTypeId Make(string typeId, string label)
        {
            Labels[typeId] = label;
            return new ForgeTypeId(typeId);
        }

        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
        public override string ToString() => TypeId;
    }

    /// <summary>Data types of parameters.</summary>
    public static class SpecTypeId
    {
        public static readonly ForgeTypeId Length = ForgeTypeId.Make("autodesk.spec.aec:length", "Length");
        public static readonly ForgeTypeId Area = ForgeTypeId.Make("autodesk.spec.aec:area", "Area");
        public static readonly ForgeTypeId Volume = ForgeTypeId.Make("autodesk.spec.aec:volume", "Volume");
        public static readonly ForgeTypeId Number = ForgeTypeId.Make("autodesk.spec.aec:number", "Number");
        public static readonly ForgeTypeId AirFlow = ForgeTypeId.Make("autodesk.spec.aec.hvac:airFlow", "Air Flow");
        internal static readonly ForgeTypeId Reference = ForgeTypeId.Make("autodesk.spec:reference", "Reference");

        public static class String
        {
            public static readonly ForgeTypeId Text = ForgeTypeId.Make("autodesk.spec:spec.string", "Text");
        }

        public static class Int
        {
            public static readonly ForgeTypeId Integer = ForgeTypeId.Make("autodesk.spec:spec.int64", "Integer");
        }

        public static class Boolean
        {
            public static readonly ForgeTypeId YesNo = ForgeTypeId.Make("autodesk.spec:spec.bool", "Yes/No");
        }
    }

    /// <summary>Parameter groups (where a parameter shows in the properties).</summary>
    public static class GroupTypeId
    {
        public static readonly ForgeTypeId IdentityData = ForgeTypeId.Make("autodesk.parameter.group:identityData", "Identity Data");
        public static readonly ForgeTypeId Constraints = ForgeTypeId.Make("autodesk.parameter.group:constraints", "Constraints");
        public static readonly ForgeTypeId Dimensions = ForgeTypeId.Make("autodesk.parameter.group:geometry", "Dimensions");
        public static readonly ForgeTypeId Phasing = ForgeTypeId.Make("autodesk.parameter.group:phasing", "Phasing");
        public static readonly ForgeTypeId Data = ForgeTypeId.Make("autodesk.parameter.group:data", "Data");
        public static readonly ForgeTypeId Text = ForgeTypeId.Make("autodesk.parameter.group:text", "Text");
        public static readonly ForgeTypeId General = ForgeTypeId.Make("autodesk.parameter.group:general", "General");
        public static readonly ForgeTypeId Mechanical = ForgeTypeId.Make("autodesk.parameter.group:mechanical", "Mechanical");
        public static readonly ForgeTypeId MechanicalAirflow = ForgeTypeId.Make("autodesk.parameter.group:mechanicalAirflow", "Mechanical - Flow");
        public static readonly ForgeTypeId MechanicalLoads = ForgeTypeId.Make("autodesk.parameter.group:mechanicalLoads", "Mechanical - Loads");
    }

    /// <summary>The English UI names of specs and groups.</summary>
    public static class LabelUtils
    {
        public static string GetLabelForSpec(ForgeTypeId specTypeId) => Label(specTypeId);
        public static string GetLabelForGroup(ForgeTypeId groupTypeId) => groupTypeId.Empty() ? "Other" : Label(groupTypeId);

        static string Label(ForgeTypeId id) => ForgeTypeId.Labels.TryGetValue(id.TypeId, out var label) ? label : throw new Exceptions.ArgumentException("Unknown type id " + id.TypeId);
    }

    /// <summary>What a parameter is: name, data type and group.</summary>
    public abstract partial class Definition
    {
        internal ForgeTypeId dataType;
        internal ForgeTypeId groupTypeId = new ForgeTypeId();

        public string Name { get; internal set; }
        public ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetGroupTypeId() => groupTypeId;

        internal StorageType Storage =>
            dataType == SpecTypeId.String.Text ? StorageType.String :
            dataType == SpecTypeId.Int.Integer || dataType == SpecTypeId.Boolean.YesNo ? StorageType.Integer :
            dataType == SpecTypeId.Reference ? StorageType.ElementId : StorageType.Double;
    }

    /// <summary>The definition of a built-in or document-bound parameter.</summary>
    public partial class InternalDefinition : Definition
    {
        public BuiltInParameter BuiltInParameter { get; internal set; } = BuiltInParameter.INVALID;
        public bool Visible { get; internal set; } = true;
    }

    /// <summary>A definition held in a shared parameter file.</summary>
    public partial class ExternalDefinition : Definition
    {
        public Guid GUID { get; internal set; }
        public bool Visible { get; internal set; }
        public bool UserModifiable { get; internal set; }
        public string Description { get; internal set; }
        public DefinitionGroup OwnerGroup { get; internal set; }
    }

    /// <summary>A value of an element, stored or computed from the element.</summary>
    public partial class Parameter
    {
        internal object value;
        internal readonly Func<object> getter;
        internal readonly Action<object> setter;
        internal Guid? guid;

        internal Parameter(Element element, InternalDefinition definition, bool readOnly, object value = null, Func<object> getter = null, Action<object> setter = null)
        {
            Element = element;
            Definition = definition;
            IsReadOnly = readOnly;
            this.value = value;
            this.getter = getter;
            this.setter = setter;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType => Definition.Storage;
        public bool IsReadOnly { get; }
        public bool IsShared => guid.HasValue;
        public Guid GUID => guid ?? throw new Exceptions.InvalidOperationException("The parameter is not shared.");
        public bool HasValue => Value != null;

        internal object Value => getter != null ? getter() : value;

        public string AsString() => StorageType == StorageType.String ? (string)Value : null;
        public double AsDouble() => StorageType == StorageType.Double && Value != null ? (double)Value : 0;
        public int AsInteger() => StorageType == StorageType.Integer && Value != null ? (int)Value : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId && Value != null ? (ElementId)Value : ElementId.InvalidElementId;

        /// <summary>The value as the host shows it, in the document's units.</summary>
        public string AsValueString()
        {
            // The format here depends only on DisplayUnitSystem and is fixed, for example whole
            // millimetres or whole inches; Revit formats by the document's project unit settings,
            // so its strings can differ from these.
            if (!HasValue) return null;
            var type = Definition.GetDataType();
            var metric = Element.Document.DisplayUnitSystem == DisplayUnit.METRIC;
            switch (StorageType)
            {
                case StorageType.String: return AsString();
                case StorageType.Integer: return type == SpecTypeId.Boolean.YesNo ? (AsInteger() != 0 ? "Yes" : "No") : AsInteger().ToString();
                case StorageType.ElementId: return Element.Document.GetElement(AsElementId())?.Name ?? "None";
            }
            var d = AsDouble();
            if (type == SpecTypeId.Length)
            {
                if (metric) return (d * 304.8).ToString("0");
                var inches = (int)Math.Round(Math.Abs(d) * 12);
                return (d < 0 ? "-" : "") + inches / 12 + "' - " + inches % 12 + "\"";
            }
            if (type == SpecTypeId.Area) return metric ? (d * 0.09290304).ToString("0.00") + " m²" : d.ToString("0.00") + " SF";
            if (type == SpecTypeId.Volume) return metric ? (d * 0.028316846592).ToString("0.00") + " m³" : d.ToString("0.00") + " CF";
            // Air flow is kept in cubic feet per second.
            if (type == SpecTypeId.AirFlow) return metric ? (d * 28.316846592).ToString("0.0") + " L/s" : (d * 60).ToString("0") + " CFM";
            return d.ToString("0.##");
        }

        /// <summary>Sets the value from a string in the document's display units, as AsValueString writes it
        /// (the unit may be left out; imperial lengths as feet and inches, or feet); false when it cannot be read.</summary>
        public bool SetValueString(string text)
        {
            // Only the fixed formats below are read here; Revit parses the text through the
            // document's unit settings.
            if (StorageType == StorageType.String || StorageType == StorageType.ElementId) return false;
            var type = Definition.GetDataType();
            text = (text ?? "").Trim();
            if (type == SpecTypeId.Boolean.YesNo && (text == "Yes" || text == "No")) return Set(text == "Yes" ? 1 : 0);
            var metric = Element.Document.DisplayUnitSystem == DisplayUnit.METRIC;
            var feetInches = Regex.Match(text, "^(-?)(\\d+)' - (\\d+)\"$");
            if (type == SpecTypeId.Length && !metric && feetInches.Success)
            {
                return Set((feetInches.Groups[1].Value == "-" ? -1 : 1) * (int.Parse(feetInches.Groups[2].Value) + int.Parse(feetInches.Groups[3].Value) / 12.0));
            }

            var number = Regex.Match(text, "^-?[0-9]*\\.?[0-9]+");
            if (!number.Success) return false;
            var d = double.Parse(number.Value, CultureInfo.InvariantCulture);
            if (StorageType == StorageType.Integer) return Set((int)d);
            if (type == SpecTypeId.Length && metric) d /= 304.8;
            else if (type == SpecTypeId.Area && metric) d /= 0.09290304;
            else if (type == SpecTypeId.Volume && metric) d /= 0.028316846592;
            else if (type == SpecTypeId.AirFlow) d /= metric ? 28.316846592 : 60;
            return Set(d);
        }

        public bool Set(string value) => Store(StorageType.String, value);
        public bool Set(double value) => Store(StorageType.Double, value);
        public bool Set(int value) => Store(StorageType.Integer, value);
        public bool Set(ElementId value) => Store(StorageType.ElementId, value);

        bool Store(StorageType type, object newValue)
        {
            // No open transaction is checked here, unlike Revit, which throws when a parameter is
            // changed outside a transaction.
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter " + Definition.Name + " is read-only.");
            if (type != StorageType) return false;
            if (setter != null) setter(newValue);
            else value = newValue;
            return true;
        }
    }

    /// <summary>The parameters of an element.</summary>
    public partial class ParameterSet : IEnumerable<Parameter>
    {
        /// <summary>
        /// This set offers only Size and enumeration, while Revit's ParameterSet also has members
        /// such as Contains and Insert.
        /// </summary>
        readonly List<Parameter> _items;

        internal ParameterSet(IEnumerable<Parameter> items)
        {
            _items = items.ToList();
        }

        public int Size => _items.Count;
        public IEnumerator<Parameter> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The definitions of the built-in parameters, with their English UI names.</summary>
    internal static class BuiltInParameters
    {
        static readonly Dictionary<BuiltInParameter, InternalDefinition> Table = new Dictionary<BuiltInParameter, InternalDefinition>();

        static BuiltInParameters()
        {
            ForgeTypeId text = SpecTypeId.String.Text, length = SpecTypeId.Length, id = SpecTypeId.Reference, flow = SpecTypeId.AirFlow;
            ForgeTypeId identity = GroupTypeId.IdentityData, constraints = GroupTypeId.Constraints, dims = GroupTypeId.Dimensions;
            Add(BuiltInParameter.ROOM_NAME, "Name", text, identity);
            Add(BuiltInParameter.ROOM_NUMBER, "Number", text, identity);
            Add(BuiltInParameter.ROOM_AREA, "Area", SpecTypeId.Area, dims);
            Add(BuiltInParameter.ROOM_PERIMETER, "Perimeter", length, dims);
            Add(BuiltInParameter.ROOM_VOLUME, "Volume", SpecTypeId.Volume, dims);
            Add(BuiltInParameter.ROOM_LEVEL_ID, "Level", id, constraints);
            Add(BuiltInParameter.ROOM_UPPER_LEVEL, "Upper Limit", id, constraints);
            Add(BuiltInParameter.ROOM_UPPER_OFFSET, "Limit Offset", length, constraints);
            Add(BuiltInParameter.ROOM_LOWER_OFFSET, "Base Offset", length, constraints);
            Add(BuiltInParameter.ROOM_HEIGHT, "Unbounded Height", length, dims);
            Add(BuiltInParameter.ROOM_PHASE, "Phase", id, GroupTypeId.Phasing);
            Add(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM, "Specified Supply Airflow", flow, GroupTypeId.MechanicalAirflow);
            Add(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM, "Specified Exhaust Airflow", flow, GroupTypeId.MechanicalAirflow);
            Add(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM, "Specified Return Airflow", flow, GroupTypeId.MechanicalAirflow);
            Add(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "Comments", text, identity);
            Add(BuiltInParameter.LEVEL_ELEV, "Elevation", length, constraints);
            Add(BuiltInParameter.DATUM_TEXT, "Name", text, identity);
            Add(BuiltInParameter.VIEW_NAME, "View Name", text, identity);
            Add(BuiltInParameter.VIEW_PHASE, "Phase", id, GroupTypeId.Phasing);
            Add(BuiltInParameter.WALL_USER_HEIGHT_PARAM, "Unconnected Height", length, constraints);
            Add(BuiltInParameter.WALL_ATTR_WIDTH_PARAM, "Width", length, constraints);
            Add(BuiltInParameter.FUNCTION_PARAM, "Function", SpecTypeId.Int.Integer, constraints);
            Add(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, "Room Bounding", SpecTypeId.Boolean.YesNo, constraints);
            Add(BuiltInParameter.FAMILY_WIDTH_PARAM, "Width", length, dims);
            Add(BuiltInParameter.FAMILY_HEIGHT_PARAM, "Height", length, dims);
        }

        static void Add(BuiltInParameter bip, string name, ForgeTypeId type, ForgeTypeId group) =>
            Table[bip] = new InternalDefinition { Name = name, dataType = type, groupTypeId = group, BuiltInParameter = bip };

        internal static InternalDefinition Get(BuiltInParameter bip) => Table.TryGetValue(bip, out var d) ? d : throw new Exceptions.ArgumentException("Unknown built-in parameter " + bip);
    }
}

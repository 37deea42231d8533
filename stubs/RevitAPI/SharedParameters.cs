// Stand-in for the CAD host's shared parameters (Autodesk.Revit.DB): the shared parameter file with its
// groups and definitions, and the document's instance bindings that add parameters to bound categories.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A shared parameter file: tab-separated GROUP and PARAM lines; every change is written at once.</summary>
    public partial class DefinitionFile
    {
        static readonly Dictionary<ForgeTypeId, string> Tokens = new Dictionary<ForgeTypeId, string>
        {
            [SpecTypeId.String.Text] = "TEXT", [SpecTypeId.Length] = "LENGTH", [SpecTypeId.Area] = "AREA", [SpecTypeId.Volume] = "VOLUME",
            [SpecTypeId.Number] = "NUMBER", [SpecTypeId.Int.Integer] = "INTEGER", [SpecTypeId.Boolean.YesNo] = "YESNO", [SpecTypeId.AirFlow] = "HVAC_AIR_FLOW",
        };

        internal readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        DefinitionFile(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }
        public DefinitionGroups Groups => new DefinitionGroups(this);

        internal static DefinitionFile Read(string filename)
        {
            var file = new DefinitionFile(filename);
            foreach (var line in File.ReadAllLines(filename))
            {
                var cells = line.Split('\t');
                if (cells[0] == "GROUP") file.groups.Add(new DefinitionGroup(file, int.Parse(cells[1]), cells[2]));
                if (cells[0] != "PARAM") continue;
                var type = Tokens.FirstOrDefault(t => t.Value == cells[3]).Key ?? new ForgeTypeId(cells[3]);
                var group = file.groups.First(g => g.id == int.Parse(cells[5]));
                group.definitions.Add(new ExternalDefinition
                {
                    GUID = new Guid(cells[1]), Name = cells[2], dataType = type, OwnerGroup = group,
                    Visible = cells[6] == "1", Description = cells[7], UserModifiable = cells.Length < 9 || cells[8] == "1",
                });
            }
            return file;
        }

        internal void Save()
        {
            var lines = new List<string>
            {
                "# This is a shared parameter file.", "# Do not edit manually.", "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME",
            };
            lines.AddRange(groups.Select(g => "GROUP\t" + g.id + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            foreach (var g in groups)
            {
                foreach (ExternalDefinition d in g.definitions)
                {
                    var token = Tokens.TryGetValue(d.GetDataType(), out var t) ? t : d.GetDataType().TypeId;
                    lines.Add(string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, token, "", g.id.ToString(), d.Visible ? "1" : "0", d.Description, d.UserModifiable ? "1" : "0"));
                }
            }
            File.WriteAllLines(Filename, lines);
        }
    }

    public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        readonly DefinitionFile _file;

        internal DefinitionGroups(DefinitionFile file)
        {
            _file = file;
        }

        public int Size => _file.groups.Count;
        public DefinitionGroup get_Item(string name) => _file.groups.Find(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null) throw new Exceptions.ArgumentException("The group " + name + " already exists.");
            var group = new DefinitionGroup(_file, _file.groups.Select(g => g.id).DefaultIfEmpty(0).Max() + 1, name);
            _file.groups.Add(group);
            _file.Save();
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => _file.groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DefinitionGroup
    {
        internal readonly DefinitionFile file;
        internal readonly int id;
        internal readonly List<Definition> definitions = new List<Definition>();

        internal DefinitionGroup(DefinitionFile file, int id, string name)
        {
            this.file = file;
            this.id = id;
            Name = name;
        }

        public string Name { get; }
        public Definitions Definitions => new Definitions(this);
    }

    public partial class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionGroup _group;

        internal Definitions(DefinitionGroup group)
        {
            _group = group;
        }

        public int Size => _group.definitions.Count;
        public Definition get_Item(string name) => _group.definitions.Find(d => d.Name == name);

        /// <summary>Adds a definition to the group and the file; a name used anywhere in the file is refused.</summary>
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (_group.file.groups.Any(g => g.definitions.Any(d => d.Name == options.Name)))
                throw new Exceptions.ArgumentException("A parameter named " + options.Name + " is already in the file.");
            var definition = new ExternalDefinition
            {
                Name = options.Name, dataType = options.GetDataType(), GUID = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, OwnerGroup = _group,
                Visible = options.Visible, UserModifiable = options.UserModifiable, Description = options.Description ?? "",
            };
            _group.definitions.Add(definition);
            _group.file.Save();
            return definition;
        }

        public IEnumerator<Definition> GetEnumerator() => _group.definitions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ExternalDefinitionCreationOptions
    {
        readonly ForgeTypeId _dataType;

        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
        {
            Name = name;
            _dataType = dataType;
        }

        public string Name { get; set; }
        public Guid GUID { get; set; }
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public string Description { get; set; } = "";
        public ForgeTypeId GetDataType() => _dataType;
    }

    public abstract partial class Binding
    {
    }

    /// <summary>A binding to the elements of some categories.</summary>
    public abstract partial class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories)
        {
            Categories = categories ?? new CategorySet();
        }

        public CategorySet Categories { get; set; }
    }

    /// <summary>Binds a parameter to the instances of the categories.</summary>
    public partial class InstanceBinding : ElementBinding
    {
        public InstanceBinding() : base(null)
        {
        }

        public InstanceBinding(CategorySet categories) : base(categories)
        {
        }
    }

    /// <summary>The parameters bound in a document, by name. Every element of a bound category carries the parameter.</summary>
    public partial class BindingMap
    {
        internal class Entry
        {
            public InternalDefinition Definition;
            public ElementBinding Binding;
            public Guid? Guid;
        }

        readonly Document _doc;
        internal List<Entry> entries = new List<Entry>();

        internal BindingMap(Document document)
        {
            _doc = document;
        }

        public int Size => entries.Count;
        public bool IsEmpty => entries.Count == 0;
        public bool Contains(Definition key) => Find(key) != null;
        public Binding get_Item(Definition key) => Find(key)?.Binding;
        public bool Insert(Definition key, Binding item) => Insert(key, item, new ForgeTypeId());

        /// <summary>Binds the definition and adds its parameter to the elements of the categories; false when bound already.</summary>
        public bool Insert(Definition key, Binding item, ForgeTypeId parameterGroup)
        {
            if (Find(key) != null) return false;
            var external = key as ExternalDefinition;
            var definition = new InternalDefinition { Name = key.Name, dataType = key.GetDataType(), groupTypeId = parameterGroup, Visible = external?.Visible ?? ((InternalDefinition)key).Visible };
            entries.Add(new Entry { Definition = definition, Binding = (ElementBinding)item, Guid = external?.GUID });
            Apply();
            return true;
        }

        public bool ReInsert(Definition key, Binding item) => ReInsert(key, item, Find(key)?.Definition.GetGroupTypeId() ?? new ForgeTypeId());

        /// <summary>Replaces the binding's categories: elements of categories no longer bound lose the parameter.</summary>
        public bool ReInsert(Definition key, Binding item, ForgeTypeId parameterGroup)
        {
            var entry = Find(key);
            if (entry == null) return Insert(key, item, parameterGroup);
            entries[entries.IndexOf(entry)] = new Entry { Definition = entry.Definition, Binding = (ElementBinding)item, Guid = entry.Guid };
            Apply();
            return true;
        }

        internal void ApplyTo(Element element)
        {
            foreach (var entry in entries)
            {
                var parameter = element.parameters.Find(p => p.Definition == entry.Definition);
                var bound = !(element is ElementType) && element.Category != null && entry.Binding.Categories.Contains(element.Category);
                if (bound && parameter == null) element.parameters.Add(new Parameter(element, entry.Definition, false) { guid = entry.Guid });
                if (!bound && parameter != null) element.parameters.Remove(parameter);
            }
        }

        void Apply()
        {
            foreach (var element in _doc.Elements) ApplyTo(element);
        }

        Entry Find(Definition key) => entries.Find(e => e.Definition.Name == key.Name);
    }
}

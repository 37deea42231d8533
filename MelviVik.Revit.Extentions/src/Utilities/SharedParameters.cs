using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.Utilities
{
    /// <summary>
    /// Creates shared parameters in the shared parameter file and binds them to categories.
    /// </summary>
    public static class SharedParameters
    {
        /// <summary>
        /// What a shared parameter is made of: name, data type, the categories it binds to, the
        /// group it shows in, and whether it is an instance parameter and visible.
        /// </summary>
        public class Definition
        {
            public Definition(string name, ForgeTypeId dataType, CategorySet categories, ForgeTypeId parameterGroup, bool isInstance, bool hidden)
            {
                Name = name;
                DataType = dataType;
                Categories = categories;
                ParameterGroup = parameterGroup;
                IsInstance = isInstance;
                Hidden = hidden;
            }

            public string Name;
            public ForgeTypeId DataType;
            public CategorySet Categories;
            public ForgeTypeId ParameterGroup;
            public bool IsInstance;
            public bool Hidden;
        }

        /// <summary>
        /// Adds the definitions that the group of the application's shared parameter file lacks
        /// (a name found in any group is taken from there) and, with bind, binds each to the
        /// instances of its categories in its parameter group. With reInsert, a bound one keeps its
        /// categories and group and is bound to its new categories as well. With no shared parameter
        /// file set, an empty sharedParametersFile is made in the product's data folder and set. Every
        /// definition is bound to instances; IsInstance and the flags c to f are not read.
        /// </summary>
        public static void CreateSharedParametersNew(Document doc, string sharedParametersFile, string groupName, Dictionary<string, Definition> definitions,
            bool reInsert, bool bind, bool c, bool d, bool e, bool f)
        {
            var application = doc.Application;
            if (application.OpenSharedParameterFile() == null)
            {
                application.SharedParametersFilename = ApplicationData.GetFileNameInToolsFolder(sharedParametersFile, false);
                File.AppendAllText(application.SharedParametersFilename, string.Empty);
            }

            var file = application.OpenSharedParameterFile();
            var group = file.Groups.get_Item(groupName) ?? file.Groups.Create(groupName);
            foreach (var definition in definitions.Values)
            {
                var external = file.Groups.SelectMany(g => g.Definitions).FirstOrDefault(x => x.Name == definition.Name)
                    ?? group.Definitions.Create(new ExternalDefinitionCreationOptions(definition.Name, definition.DataType) { Visible = !definition.Hidden });
                if (bind)
                {
                    var binding = new InstanceBinding(definition.Categories);
                    if (!doc.ParameterBindings.Insert(external, binding, definition.ParameterGroup) && reInsert)
                    {
                        var bound = (ElementBinding)doc.ParameterBindings.get_Item(external);
                        foreach (var category in definition.Categories) bound.Categories.Insert(category);
                        doc.ParameterBindings.ReInsert(external, bound);
                    }
                }
            }
        }
    }
}

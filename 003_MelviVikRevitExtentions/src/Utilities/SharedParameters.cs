using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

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

        public static void CreateSharedParametersNew(Document doc, string sharedParametersFile, string groupName, Dictionary<string, Definition> definitions,
            bool a, bool b, bool c, bool d, bool e, bool f)
        {
            throw new NotImplementedException("GeneralParameter/SortMark: SharedParameters.CreateSharedParametersNew");
        }
    }
}

using Autodesk.Revit.DB;

namespace MelviVik.ElementExtentions
{
    /// <summary>
    /// A parameter as a column: its name and whether it belongs to the instance or its type.
    /// </summary>
    public class ParameterInfo
    {
        public ParameterInfo(Parameter parameter, bool isInstance)
        {
            Name = parameter.Definition.Name;
            IsInstance = isInstance;
        }

        public string Name { get; set; }

        public bool IsInstance { get; set; }
    }
}

using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// What the element browser does with its elements: reads them into rows and writes the
    /// edited values back.
    /// </summary>
    public class Modify2CommonCommandsForAreas
    {
        public string Name;

        public Modify2CommonCommandsForAreas(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The text of the element's parameter in its row: the value as the host shows it.
        /// </summary>
        public virtual string GetValueString(Element element, Parameter parameter)
        {
            return parameter.AsValueString() ?? string.Empty;
        }

        /// <summary>
        /// Whether the parameter's cell may be edited: writable values, not element references.
        /// </summary>
        public virtual bool IsEditable(Parameter parameter)
        {
            return !parameter.IsReadOnly && parameter.StorageType != StorageType.ElementId;
        }

        /// <summary>
        /// Writes the edited texts to the element's parameters: text as it is, other values as
        /// display strings in the document's units.
        /// </summary>
        public virtual void WriteValues(Element element, Dictionary<Parameter, string> editedValues)
        {
            foreach (var edited in editedValues)
            {
                if (edited.Key.StorageType == StorageType.String)
                {
                    edited.Key.Set(edited.Value);
                }
                else
                {
                    edited.Key.SetValueString(edited.Value);
                }
            }
        }
    }
}

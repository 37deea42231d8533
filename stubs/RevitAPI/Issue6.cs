// Part of the host stand-in (Autodesk.Revit.DB): Parameter.SetValueString, the inverse of AsValueString.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    public partial class Parameter
    {
        /// <summary>Sets the value from a string in the document's display units, as AsValueString writes it
        /// (the unit may be left out; imperial lengths as feet and inches, or feet); false when it cannot be read.</summary>
        public bool SetValueString(string text)
        {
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
    }
}

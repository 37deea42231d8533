using System.Collections.Generic;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// The area placement rules as they are saved.
    /// </summary>
    public class RulesParametrsSerializationInfo
    {
        public List<RulesParameter> rulesParameters = new List<RulesParameter>();
    }

    /// <summary>
    /// Where the area boundary goes along walls of one function.
    /// </summary>
    public class RulesParameter
    {
        public string WallFunction;
        public string BoundaryLocation;
    }

    public static class PreselectedRulesXML
    {
        public static string xmlFileName = "AreaPlacementRules.xml";
    }
}

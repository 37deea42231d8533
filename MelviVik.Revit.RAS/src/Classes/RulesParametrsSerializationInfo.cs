using System.Collections.Generic;
using Autodesk.Revit.DB;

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
        public WallFunction WallFunction;
        public BoundaryLocation BoundaryLocation;
    }

    /// <summary>
    /// A place across a wall: its centre line, its face toward the room or its face away from the room.
    /// </summary>
    public enum BoundaryLocation
    {
        WallCenter,
        InnerFace,
        OuterFace,
    }

    public static class PreselectedRulesXML
    {
        public static string xmlFileName = "AreaPlacementRules.xml";
    }
}

// Stand-in for the CAD host's API enumerations (Autodesk.Revit.DB): the values the add-in and the model use.
namespace Autodesk.Revit.DB
{
    /// <summary>Built-in categories; a category's id is its value.</summary>
    public enum BuiltInCategory
    {
        /// <summary>
        /// Only these categories exist in this stub, while Revit's BuiltInCategory has many more,
        /// so a category missing here may still exist in Revit.
        /// </summary>
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Floors = -2000032,
        OST_Lines = -2000051,
        OST_AreaSchemes = -2000077,
        OST_AreaSchemeLines = -2000079,
        OST_GenericModel = -2000151,
        OST_Rooms = -2000160,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Phases = -2000320,
        OST_IOSModelGroups = -2000095,
        OST_RvtLinks = -2001352,
        OST_Areas = -2003200,
        OST_MEPSpaces = -2003600,
    }

    /// <summary>Built-in parameters that the model's elements carry.</summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        ROOM_NAME = -1006900,
        ROOM_NUMBER = -1006901,
        ROOM_AREA = -1006902,
        ROOM_PERIMETER = -1006903,
        ROOM_VOLUME = -1006904,
        ROOM_LEVEL_ID = -1006905,
        ROOM_UPPER_LEVEL = -1006906,
        ROOM_UPPER_OFFSET = -1006907,
        ROOM_LOWER_OFFSET = -1006908,
        ROOM_HEIGHT = -1006909,
        ROOM_PHASE = -1006910,
        ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM = -1006920,
        ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM = -1006921,
        ROOM_DESIGN_RETURN_AIRFLOW_PARAM = -1006922,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        LEVEL_ELEV = -1007000,
        DATUM_TEXT = -1007001,
        VIEW_NAME = -1005000,
        VIEW_PHASE = -1005001,
        WALL_USER_HEIGHT_PARAM = -1001300,
        WALL_ATTR_WIDTH_PARAM = -1001301,
        FUNCTION_PARAM = -1001302,
        WALL_ATTR_ROOM_BOUNDING = -1001303,
        FAMILY_WIDTH_PARAM = -1001000,
        FAMILY_HEIGHT_PARAM = -1001001,
    }

    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4,
    }

    public enum ViewType
    {
        Undefined = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        Elevation = 3,
        ThreeD = 4,
        Section = 117,
        AreaPlan = 116,
    }

    /// <summary>The document's unit system.</summary>
    public enum DisplayUnit
    {
        IMPERIAL = 1,
        METRIC = 2,
    }

    public enum WallFunction
    {
        Interior = 0,
        Exterior = 1,
        Foundation = 2,
        Retaining = 3,
        Soffit = 4,
        CoreShaft = 5,
    }

    public enum SpatialElementBoundaryLocation
    {
        Finish = 0,
        Center = 1,
        CoreBoundary = 2,
        CoreCenter = 3,
    }

    public enum TransactionStatus
    {
        /// <summary>
        /// Revit's TransactionStatus also has further states, such as Pending and Error, that this
        /// stub never gives.
        /// </summary>
        Uninitialized = 0,
        Started = 1,
        RolledBack = 2,
        Committed = 3,
    }

    public enum FailureSeverity
    {
        None = 0,
        Warning = 1,
        Error = 2,
    }

    public enum FailureProcessingResult
    {
        Continue = 0,
        ProceedWithRollBack = 1,
        ProceedWithCommit = 2,
        WaitForUserInput = 3,
    }
}

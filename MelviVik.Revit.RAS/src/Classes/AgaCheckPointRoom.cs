using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace MelviVik.Revit.RAS.Classes;

/// <summary>
/// Pairs a tested point with the room found to contain it; both fields are public and mutable, and
/// the parameterless constructor leaves them null until assigned.
/// </summary>
public class AgaCheckPointRoom
{
    /// <summary>        
    /// Constructs an AgaCheckPointRoom from a point and a room.        
    /// </summary>        
    public AgaCheckPointRoom(XYZ CheckPoint, Room Room)
    {
        // Parameters share the field names, so the this qualifier is required; without it each
        // assignment would write the parameter to itself and leave the field null.
        this.CheckPoint = CheckPoint;
        this.Room = Room;
    }

    /// <summary>        
    /// Constructs an empty AgaCheckPointRoom.        
    /// </summary>        
    public AgaCheckPointRoom()
    {
    }

    /// <summary>
    /// Represents a point in 3D space with x, y, and z coordinates.
    /// </summary>
    /// <remarks>
    /// This class is part of the Autodesk Revit API and is used to define spatial coordinates.
    /// </remarks>
    public XYZ CheckPoint;
    /// <summary>
    /// The room associated with the check point.
    /// </summary>
    /// <remarks>
    /// This field is of type `Room` from the Autodesk.Revit.DB.Architecture namespace, 
    /// which is part of the Autodesk Revit API. The `Room` element represents a 
    /// bounded area within the building information model used for spatial analysis 
    /// and documentation. It encapsulates properties such as name, number, area, 
    /// and volume, and provides methods for interacting with the room's spatial data 
    /// and relationships with other elements in the project.
    /// </remarks>
    public Room Room;

}

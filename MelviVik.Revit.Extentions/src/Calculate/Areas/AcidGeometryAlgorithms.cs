/*
 * Plain data holders that pair Revit elements with curves. AgaHostedElements collects distinct
 * elements with their curves and creates its list on the first Add, while AgaRoomLine bundles a
 * room, a curve, a wall and an integer id.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

namespace MelviVik.Revit.RAS.Classes.Area
{
    public class AgaHostedElement
    {
        public Autodesk.Revit.DB.Element Element;
        public Autodesk.Revit.DB.Curve Curve;

        
        public AgaHostedElement()
        {
            
        }

        public AgaHostedElement(Autodesk.Revit.DB.Element HostedElement, Autodesk.Revit.DB.Curve Curve)
        {
            Element = HostedElement;
            this.Curve = Curve;
        }
    }

    public class AgaHostedElements
    {
        public List<AgaHostedElement> HostedElements;

        public int Count
        {
            // Zero until the first Add creates the list, since HostedElements starts null.
            get { return HostedElements?.Count ?? 0; }
        }

        public void Add(Autodesk.Revit.DB.Element HostedElement, Autodesk.Revit.DB.Curve Curve)
        {
            if (HostedElements == null)
                HostedElements = new List<AgaHostedElement>();
            
            //Check if element already exists
            foreach (AgaHostedElement element in HostedElements)
            {
                // Elements match by UniqueId, so a second Add for the same element is dropped and
                // its first curve is kept. The scan is linear, so adding n elements costs O(n²)
                // comparisons.
                if (element.Element.UniqueId == HostedElement.UniqueId)
                    return;
            }

            HostedElements.Add(new AgaHostedElement(HostedElement, Curve));
        }

    }

    public class AgaRoomLine
    {
        public Room Room;
        public Autodesk.Revit.DB.Wall Wall;
        public Autodesk.Revit.DB.Curve Curve;
        public int agaId;

        
        public AgaRoomLine(Room room, Autodesk.Revit.DB.Curve curve, Autodesk.Revit.DB.Wall wall, int agaId)
        {
            Room = room;
            Curve = curve;
            Wall = wall;
            this.agaId = agaId;
        }
    }

}

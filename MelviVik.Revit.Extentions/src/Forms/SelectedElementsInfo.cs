/*
 * Holds a snapshot of one Revit element's id, insertion point and host element, plus optional
 * facing and hand orientation vectors and a rotation, as a mutable record with no behavior of its
 * own.
 */
using Autodesk.Revit.DB;

namespace MelviVik.Revit.Extentions.Forms
{
    /// <summary>
    /// Class SelectedElementsInfo.
    ///  Used for storing information of elements in previous context
    /// </summary>
    public class SelectedElementsInfo
    {
        private ElementId _id;
        private XYZ _insertionPoint;
        private Element _host;
        private XYZ _facingOrientation;
        private XYZ _handOrientation;
        private double _rotation;

        public XYZ HandOrientation { get => _handOrientation; set => _handOrientation = value; }
        public XYZ FacingOrientation { get => _facingOrientation; set => _facingOrientation = value; }
        public double Rotation { get => _rotation; set => _rotation = value; }
        public Element Host { get => _host; set => _host = value; }

        /// <summary>
        /// Leaves facing and hand orientation null and rotation at 0, so callers must check for
        /// null before using the orientation properties.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// The parameter order is facing, rotation, then hand orientation, so the two XYZ vectors
        /// are split by the rotation value.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host, XYZ facing, double rotation, XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;
        }

        public XYZ InsertionPoint
        { get => _insertionPoint; set => _insertionPoint = value; }
        
        public ElementId Id 
        { get => _id; set => _id = value; }
    }
}

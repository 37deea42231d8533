// Stand-in for the CAD host's geometry types (Autodesk.Revit.DB: XYZ, UV, Curve, Line, CurveLoop, Plane,
// locations, boundary segments) and the plan topology that finds the enclosed region around a point.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    /// <summary>A point or vector in feet.</summary>
    public partial class XYZ
    {
        public XYZ() : this(0, 0, 0)
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);

        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ source) => (this - source).GetLength();
        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) => DistanceTo(source) <= tolerance;

        /// <summary>The unit vector of this direction; the zero vector stays zero.</summary>
        public XYZ Normalize()
        {
            var length = GetLength();
            return length == 0 ? Zero : this / length;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    /// <summary>A 2D point (plan coordinates for rooms, spaces and areas).</summary>
    public partial class UV
    {
        public UV() : this(0, 0)
        {
        }

        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }
    }

    /// <summary>A bounded curve.</summary>
    public abstract partial class Curve
    {
        public abstract double Length { get; }
        public abstract XYZ GetEndPoint(int index);

        /// <summary>The point at a parameter: 0..1 when normalized, else 0..Length.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);

        /// <summary>The shortest distance from the point to the curve (the stand-in's curves are straight).</summary>
        public double Distance(XYZ point)
        {
            XYZ a = GetEndPoint(0), b = GetEndPoint(1), ab = b - a;
            var t = System.Math.Max(0, System.Math.Min(1, (point - a).DotProduct(ab) / ab.DotProduct(ab)));
            return point.DistanceTo(a + ab * t);
        }
    }

    /// <summary>A straight bounded line.</summary>
    public partial class Line : Curve
    {
        /// <summary>Shorter curves are refused, as by the host.</summary>
        const double ShortCurveTolerance = 0.00256;

        readonly XYZ _start;
        readonly XYZ _end;

        Line(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1 == null || endpoint2 == null || endpoint1.DistanceTo(endpoint2) < ShortCurveTolerance)
                throw new Exceptions.ArgumentException("Curve length is too small for the host's tolerance.");
            return new Line(endpoint1, endpoint2);
        }

        public XYZ Direction => (_end - _start).Normalize();
        public override double Length => _start.DistanceTo(_end);

        public override XYZ GetEndPoint(int index)
        {
            if (index == 0) return _start;
            if (index == 1) return _end;
            throw new Exceptions.ArgumentException("The index must be 0 or 1.");
        }

        public override XYZ Evaluate(double parameter, bool normalized) => _start + (_end - _start) * (normalized ? parameter : parameter / Length);
    }

    /// <summary>A chain of curves.</summary>
    public partial class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> _curves = new List<Curve>();

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (var curve in curves) loop.Append(curve);
            return loop;
        }

        public void Append(Curve curve) => _curves.Add(curve);
        public int NumberOfCurves() => _curves.Count;
        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Plane
    {
        Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize();
            Origin = origin;
        }

        public XYZ Normal { get; }
        public XYZ Origin { get; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
    }

    public abstract partial class Location
    {
    }

    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0)
        {
            Point = point;
            Rotation = rotation;
        }

        public XYZ Point { get; }
        public double Rotation { get; }
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; }
    }

    /// <summary>One edge of a room's, space's or area's boundary and the element that bounds it there.</summary>
    public partial class BoundarySegment
    {
        readonly Curve _curve;

        internal BoundarySegment(Curve curve, ElementId elementId, ElementId linkElementId)
        {
            _curve = curve;
            ElementId = elementId;
            LinkElementId = linkElementId;
        }

        /// <summary>The bounding element, or the link instance when it lies in a linked document.</summary>
        public ElementId ElementId { get; }

        /// <summary>The bounding element inside the linked document, else invalid.</summary>
        public ElementId LinkElementId { get; }

        public Curve GetCurve() => _curve;
    }

    /// <summary>Options of GetBoundarySegments. The model's outlines stand for the bounding elements, so every
    /// location gives the same outline.</summary>
    public partial class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
    }

    /// <summary>Finds the closed face of a set of plan segments (walls or boundary lines) around a point.</summary>
    internal static class PlanTopology
    {
        const double Tol = 1e-4;

        internal class Seg
        {
            public XYZ A, B;
            public ElementId Id, LinkId;
            public double Top = double.MaxValue;
        }

        /// <summary>The counterclockwise loop that encloses (x, y), or null when the point lies in no closed face.</summary>
        internal static List<Seg> FindFace(List<Seg> segs, double x, double y)
        {
            var points = new List<XYZ>();
            var edges = new List<(int a, int b, Seg s)>();
            foreach (var seg in Split(segs))
            {
                int a = Vertex(points, seg.A), b = Vertex(points, seg.B);
                if (a != b && !edges.Exists(e => (e.a == a && e.b == b) || (e.a == b && e.b == a))) edges.Add((a, b, seg));
            }

            // The nearest edge crossed by a ray to +X starts the walk, taken with the point on its left.
            int from = -1, to = -1;
            var bestX = double.MaxValue;
            foreach (var e in edges)
            {
                XYZ pa = points[e.a], pb = points[e.b];
                if ((pa.Y > y) == (pb.Y > y)) continue;
                var cx = pa.X + (y - pa.Y) * (pb.X - pa.X) / (pb.Y - pa.Y);
                if (cx <= x || cx >= bestX) continue;
                bestX = cx;
                var left = (pb.X - pa.X) * (y - pa.Y) - (pb.Y - pa.Y) * (x - pa.X) > 0;
                from = left ? e.a : e.b;
                to = left ? e.b : e.a;
            }
            if (from < 0) return null;

            var loop = new List<Seg>();
            int u = from, v = to;
            for (var step = 0; step <= 2 * edges.Count; step++)
            {
                var edge = edges.Find(e => (e.a == u && e.b == v) || (e.a == v && e.b == u));
                loop.Add(new Seg { A = points[u], B = points[v], Id = edge.s.Id, LinkId = edge.s.LinkId, Top = edge.s.Top });
                // Next: the first edge clockwise from the way back, which keeps the face on the left.
                var back = Math.Atan2(points[u].Y - points[v].Y, points[u].X - points[v].X);
                int next = -1;
                var bestTurn = double.MaxValue;
                foreach (var e in edges)
                {
                    var w = e.a == v ? e.b : e.b == v ? e.a : -1;
                    if (w < 0) continue;
                    var turn = back - Math.Atan2(points[w].Y - points[v].Y, points[w].X - points[v].X);
                    while (turn <= 1e-12) turn += 2 * Math.PI;
                    if (turn < bestTurn)
                    {
                        bestTurn = turn;
                        next = w;
                    }
                }
                u = v;
                v = next;
                if (u == from && v == to) return SignedArea(loop) > 0 ? loop : null;
            }
            return null;
        }

        internal static double SignedArea(List<Seg> loop)
        {
            double sum = 0;
            foreach (var s in loop) sum += s.A.X * s.B.Y - s.B.X * s.A.Y;
            return sum / 2;
        }

        internal static bool Contains(List<Seg> loop, double x, double y)
        {
            var inside = false;
            foreach (var s in loop)
            {
                if ((s.A.Y > y) != (s.B.Y > y) && x < s.A.X + (y - s.A.Y) * (s.B.X - s.A.X) / (s.B.Y - s.A.Y)) inside = !inside;
            }
            return inside;
        }

        static int Vertex(List<XYZ> points, XYZ p)
        {
            var i = points.FindIndex(q => Math.Abs(q.X - p.X) < Tol && Math.Abs(q.Y - p.Y) < Tol);
            if (i >= 0) return i;
            points.Add(new XYZ(p.X, p.Y, 0));
            return points.Count - 1;
        }

        /// <summary>Splits each segment where another segment's end lies on it (T-junctions).</summary>
        static List<Seg> Split(List<Seg> segs)
        {
            var result = new List<Seg>();
            foreach (var s in segs)
            {
                var d = new XYZ(s.B.X - s.A.X, s.B.Y - s.A.Y, 0);
                var length = d.GetLength();
                if (length < Tol) continue;
                var cuts = new List<double> { 0, length };
                foreach (var o in segs)
                {
                    foreach (var p in new[] { o.A, o.B })
                    {
                        var t = ((p.X - s.A.X) * d.X + (p.Y - s.A.Y) * d.Y) / length;
                        var off = Math.Abs((p.X - s.A.X) * d.Y - (p.Y - s.A.Y) * d.X) / length;
                        if (off < Tol && t > Tol && t < length - Tol) cuts.Add(t);
                    }
                }
                cuts.Sort();
                for (var i = 1; i < cuts.Count; i++)
                {
                    if (cuts[i] - cuts[i - 1] < Tol) continue;
                    result.Add(new Seg { A = At(s, d, cuts[i - 1] / length), B = At(s, d, cuts[i] / length), Id = s.Id, LinkId = s.LinkId, Top = s.Top });
                }
            }
            return result;
        }

        static XYZ At(Seg s, XYZ d, double t) => new XYZ(s.A.X + d.X * t, s.A.Y + d.Y * t, 0);
    }
}

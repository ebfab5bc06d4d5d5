// Stand-in for the host application (the host is not on these machines): points, boxes and
// the straight curves that locate walls, beams and pipes.
using System;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public XYZProxy getProxy() => new XYZProxy(X, Y, Z);
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    /// <summary>
    /// A straight curve between two points.
    /// </summary>
    public class Curve
    {
        private readonly XYZ[] m_ends;

        public Curve(XYZ start, XYZ end)
        {
            m_ends = new[] { start, end };
        }

        public XYZ GetEndPoint(int index) => m_ends[index];

        public double Length => Math.Sqrt(Math.Pow(m_ends[1].X - m_ends[0].X, 2) + Math.Pow(m_ends[1].Y - m_ends[0].Y, 2) + Math.Pow(m_ends[1].Z - m_ends[0].Z, 2));
    }

    public class Location
    {
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; }
    }
}

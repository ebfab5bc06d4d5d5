// Stand-in for the host application's native side (the host is not on these machines): the
// native values that cross between the host and part 002's managed wrappers.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Proxy.DB
{
    /// <summary>
    /// A document's native handle; the stand-in keeps the document it belongs to.
    /// </summary>
    public class DocumentProxy
    {
        internal DocumentProxy(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class ElementIdProxy
    {
        public ElementIdProxy(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public override bool Equals(object obj) => obj is ElementIdProxy other && other.Value == Value;

        public override int GetHashCode() => Value;
    }

    public class XYZProxy
    {
        public XYZProxy(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class TransformProxy
    {
        public XYZProxy Origin { get; set; }
        public XYZProxy BasisX { get; set; }
        public XYZProxy BasisY { get; set; }
        public XYZProxy BasisZ { get; set; }
    }

    /// <summary>
    /// A loop of straight curves, each given by its two end points.
    /// </summary>
    public class CurveLoopProxy
    {
        public IList<XYZProxy[]> Curves { get; } = new List<XYZProxy[]>();
    }

    public class ReferenceProxy
    {
        public ReferenceProxy(ElementIdProxy elementId)
        {
            ElementId = elementId;
        }

        public ElementIdProxy ElementId { get; }
    }

    public class ParameterValueProxy
    {
        public ParameterValueProxy(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public struct TransactionStatusProxy
    {
        private readonly TransactionStatus m_status;

        private TransactionStatusProxy(TransactionStatus status)
        {
            m_status = status;
        }

        public static implicit operator TransactionStatus(TransactionStatusProxy proxy) => proxy.m_status;

        public static implicit operator TransactionStatusProxy(TransactionStatus status) => new TransactionStatusProxy(status);
    }
}

namespace Autodesk.Revit.Proxy.DB.Steel
{
    public struct GeomObjectTypeProxy
    {
        private readonly Autodesk.Revit.DB.Steel.GeomObjectType m_type;

        private GeomObjectTypeProxy(Autodesk.Revit.DB.Steel.GeomObjectType type)
        {
            m_type = type;
        }

        public static implicit operator Autodesk.Revit.DB.Steel.GeomObjectType(GeomObjectTypeProxy proxy) => proxy.m_type;

        public static implicit operator GeomObjectTypeProxy(Autodesk.Revit.DB.Steel.GeomObjectType type) => new GeomObjectTypeProxy(type);
    }

    public class SteelElementGeometryHistoryDataProxy : NativeObject
    {
    }
}

// Stand-in for the host application (the host is not on these machines): the values that the
// steel element and steel model callback pass, each with the native value it converts to.
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        Committed,
        RolledBack,
        Pending,
        Error
    }

    public class Transform
    {
        public Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin;
            BasisX = basisX;
            BasisY = basisY;
            BasisZ = basisZ;
        }

        public XYZ Origin { get; }
        public XYZ BasisX { get; }
        public XYZ BasisY { get; }
        public XYZ BasisZ { get; }

        public TransformProxy getProxy() => new TransformProxy { Origin = Origin.getProxy(), BasisX = BasisX.getProxy(), BasisY = BasisY.getProxy(), BasisZ = BasisZ.getProxy() };
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_curves = new List<Curve>();

        /// <summary>
        /// Any curve is appended here, whereas Revit's CurveLoop.Append throws when the curve does
        /// not start where the loop's last curve ends.
        /// </summary>
        public void Append(Curve curve)
        {
            m_curves.Add(curve);
        }

        public CurveLoopProxy getProxy()
        {
            var proxy = new CurveLoopProxy();
            foreach (Curve curve in m_curves)
            {
                proxy.Curves.Add(new[] { curve.GetEndPoint(0).getProxy(), curve.GetEndPoint(1).getProxy() });
            }
            return proxy;
        }

        public IEnumerator<Curve> GetEnumerator() => m_curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Reference
    {
        public Reference(ElementId elementId)
        {
            ElementId = elementId;
        }

        public ElementId ElementId { get; }

        public ReferenceProxy getProxy() => new ReferenceProxy(ElementId?.getProxy());
    }

    public class ParameterValue
    {
        public ParameterValue(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public ParameterValueProxy getProxy() => new ParameterValueProxy(Value);
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public enum GeomObjectType
    {
        Unknown,
        Plate,
        Beam,
        Bolt,
        Anchor,
        Weld,
        Connection
    }
}

/*
 * Checks the ISteelElement round trip: a call on the managed proxy passes through the host's
 * native wrapper and the add-in's managed wrapper to a Recorder, which logs the arguments and
 * supplies results and out values. Each test primes a member with Answer, calls it on the proxy,
 * and compares what the Recorder received or what the proxy returned. The tests cover ids,
 * parameter values, enums, points, transforms, curve loops, lists, maps and nulls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.Proxy.DB.Steel;
using Xunit;

namespace RevitEstimate.Tests
{
    public class SteelElementTests
    {
        /// <summary>
        /// This is the add-in side. Answers are set per member name and start empty in each test,
        /// since xUnit makes a new instance of the class for every test.
        /// </summary>
        private readonly Recorder<ISteelElement> m_addIn = new Recorder<ISteelElement>();
        private readonly ISteelElement m_proxy;

        /// <summary>
        /// The add-in's element behind its managed wrapper, behind the host's native wrapper, behind
        /// the managed proxy.
        /// </summary>
        public SteelElementTests()
        {
            // The creator registered for ISteelElement wraps the recorder's transparent proxy, and
            // the cast shows it returns an ISteelElementBase.
            var wrapper = (ISteelElementBase)MapOfManagedWrapperCreators.get(typeof(ISteelElement)).createManagedWrapper(m_addIn.Instance);
            m_proxy = new ISteelElementProxy(new ISteelElementNativeWrapper(wrapper));
        }

        /// <summary>
        /// Compares the three coordinates by value, so the check holds whether the point arrives as
        /// the same object or a new one.
        /// </summary>
        private static void AssertPoint(double x, double y, double z, object point) => Assert.Equal(new[] { x, y, z }, new[] { ((XYZ)point).X, ((XYZ)point).Y, ((XYZ)point).Z });

        [Fact]
        public void IdAndValueMembers_CarryIdsParameterValuesAndTypes()
        {
            var id = new ElementId(21);
            m_proxy.UpdateFrom(id);
            Assert.Equal(id, m_addIn.Received("UpdateFrom")[0]);

            m_addIn.Answer("GetDriverId", new ElementId(5));
            Assert.Equal(new ElementId(5), m_proxy.GetDriverId());

            m_addIn.Answer("GetParameterValue", new ParameterValue(2.5));
            Assert.Equal(2.5, m_proxy.GetParameterValue(id).Value);
            Assert.Equal(id, m_addIn.Received("GetParameterValue")[0]);

            m_addIn.Answer("SetParameterValue", true);
            Assert.True(m_proxy.SetParameterValue(id, new ParameterValue(4.0)));
            Assert.Equal(4.0, ((ParameterValue)m_addIn.Received("SetParameterValue")[1]).Value);

            m_addIn.Answer("GetObjectType", GeomObjectType.Anchor);
            Assert.Equal(GeomObjectType.Anchor, m_proxy.GetObjectType());
            Guid connectionType = Guid.NewGuid();
            m_addIn.Answer("GetConnectionTypeGuid", connectionType);
            Assert.Equal(connectionType, m_proxy.GetConnectionTypeGuid());
            m_addIn.Answer("GetSubelementKey", 11);
            Assert.Equal(11, m_proxy.GetSubelementKey());
        }

        [Fact]
        public void PointTransformAndLoopMembers_CopyCoordinates()
        {
            m_proxy.SetUserDefinedPointPosition(new XYZ(1, 2, 3));
            AssertPoint(1, 2, 3, m_addIn.Received("SetUserDefinedPointPosition")[0]);

            // The received transform keeps the first point as its origin and the third as BasisY.
            m_proxy.TransformBy(new Transform(new XYZ(10, 0, 0), new XYZ(0, 1, 0), new XYZ(-1, 0, 0), new XYZ(0, 0, 1)));
            var received = (Transform)m_addIn.Received("TransformBy")[0];
            AssertPoint(10, 0, 0, received.Origin);
            AssertPoint(-1, 0, 0, received.BasisY);

            m_addIn.Answer("GetTrickTransform", new Transform(new XYZ(0, 0, 5), new XYZ(1, 0, 0), new XYZ(0, 1, 0), new XYZ(0, 0, 1)));
            AssertPoint(0, 0, 5, m_proxy.GetTrickTransform().Origin);

            var loop = new CurveLoop();
            loop.Append(new Curve(new XYZ(0, 0, 0), new XYZ(2, 0, 0)));
            m_addIn.Answer("GetCurveLoop", loop);
            // The loop comes back as curves, and end point 1 of the single appended curve is its
            // far end.
            AssertPoint(2, 0, 0, m_proxy.GetCurveLoop().Single().GetEndPoint(1));

            // The result comes first and then the out normal, as Answer expects.
            m_addIn.Answer("GetNormal", true, new XYZ(0, 0, 1));
            Assert.True(m_proxy.GetNormal(out XYZ normal));
            AssertPoint(0, 0, 1, normal);

            var geometry = new SteelElementGeometryDataProxy();
            m_proxy.GetGraphics(true, new SteelElementGeometryData(geometry));
            // Assert.Same shows that the geometry data reaching the add-in wraps the very proxy
            // object the caller built.
            Assert.Same(geometry, ((SteelElementGeometryData)m_addIn.Received("GetGraphics")[1]).getProxy());
        }

        [Fact]
        public void ListAndMapMembers_ConvertElementByElement()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            m_addIn.Answer("GetModifiers", new List<Guid> { a, b });
            Assert.Equal(new[] { a, b }, m_proxy.GetModifiers(true));
            Assert.Equal(true, m_addIn.Received("GetModifiers")[0]);

            // GetSubelementsIds returns nothing, so the first answer is a null result and the
            // three lists fill the out parameters in order.
            m_addIn.Answer("GetSubelementsIds", null, new List<Guid> { a }, new List<int> { 3 }, new List<Guid> { b });
            m_proxy.GetSubelementsIds(out IList<Guid> ids, out IList<int> keys, out IList<Guid> parents);
            Assert.Equal(new object[] { a, 3, b }, new object[] { ids.Single(), keys.Single(), parents.Single() });

            m_addIn.Answer("ListParams", null, new List<ElementId> { new ElementId(1), new ElementId(2) });
            m_proxy.ListParams(out IList<ElementId> paramIds);
            Assert.Equal(new[] { new ElementId(1), new ElementId(2) }, paramIds);

            m_addIn.Answer("GetGripPoints", null, new Dictionary<Guid, XYZ> { [a] = new XYZ(3, 4, 5) });
            m_proxy.GetGripPoints(out IDictionary<Guid, XYZ> grips);
            AssertPoint(3, 4, 5, grips[a]);
        }

        [Fact]
        public void Nulls_StayNullBothWays()
        {
            m_proxy.UpdateFrom(null);
            Assert.Null(m_addIn.Received("UpdateFrom")[0]);
            // Members given no answer get the Recorder's default, which is null for these
            // reference results, and the proxy hands that null back.
            Assert.Null(m_proxy.GetTrickTransform());
            Assert.Null(m_proxy.GetDriverId());
            Assert.Null(m_proxy.GetCurveLoop());
            Assert.Null(m_proxy.GetModifiers(false));
            m_addIn.Answer("GetNormal", true, null);
            Assert.True(m_proxy.GetNormal(out XYZ normal));
            Assert.Null(normal);
            // ListParams was not answered in this test, so its out list stays null.
            m_proxy.ListParams(out IList<ElementId> paramIds);
            Assert.Null(paramIds);
        }
    }
}

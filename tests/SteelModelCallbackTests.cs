/*
 * Checks the ISteelModelCallback round trip through the same chain of proxy, host native wrapper,
 * add-in managed wrapper and Recorder as the element tests. It covers every member whose only
 * parameter is a Document, and members carrying ids, enums and status. It also covers the two ways
 * GetObject returns an element, points and curve loops, lists, sets and maps, out pointers and
 * sizes, and nulls. The last test checks the one-time registration of the callback's wrapper
 * creator.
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
    public class SteelModelCallbackTests
    {
        private readonly Recorder<ISteelModelCallback> m_addIn = new Recorder<ISteelModelCallback>();
        private readonly ISteelModelCallback m_proxy;
        /// <summary>
        /// A single document is shared by the calls, so Assert.Same can prove it is passed through
        /// rather than replaced.
        /// </summary>
        private readonly Document m_doc = new Document();

        /// <summary>
        /// The add-in's callback behind its managed wrapper, behind the host's native wrapper,
        /// behind the managed proxy.
        /// </summary>
        public SteelModelCallbackTests()
        {
            // The creator registered for ISteelModelCallback wraps the recorder's transparent
            // proxy as an ISteelModelCallbackBase.
            var wrapper = (ISteelModelCallbackBase)MapOfManagedWrapperCreators.get(typeof(ISteelModelCallback)).createManagedWrapper(m_addIn.Instance);
            m_proxy = new ISteelModelCallbackProxy(new ISteelModelCallbackNativeWrapper(wrapper));
        }

        [Fact]
        public void DocumentOnlyMembers_ReachTheAddInWithTheSameDocumentAndAnswerBack()
        {
            // Reflection finds each interface method whose parameter list is exactly one Document;
            // overloads with more parameters are left to the other tests.
            var members = typeof(ISteelModelCallback).GetMethods().Where(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(Document) })).ToList();
            // The count pins the member list, so adding or removing such a member fails here.
            Assert.Equal(14, members.Count);
            foreach (var member in members)
            {
                // Only bool members are answered; the others, void ones included, get the
                // Recorder's default.
                if (member.ReturnType == typeof(bool)) m_addIn.Answer(member.Name, true);
                object result = member.Invoke(m_proxy, new object[] { m_doc });
                Assert.Same(m_doc, m_addIn.Received(member.Name)[0]);
                if (member.ReturnType == typeof(bool)) Assert.Equal(true, result);
            }
        }

        [Fact]
        public void IdMembers_CarryIdsTypesAndStatusBothWays()
        {
            var id = new ElementId(42);
            m_addIn.Answer("BreakConnection", true);
            // BreakConnection receives the document first and the id second, hence index 1.
            Assert.True(m_proxy.BreakConnection(m_doc, id));
            Assert.Equal(id, m_addIn.Received("BreakConnection")[1]);

            m_addIn.Answer("GetCodeCheckStatus", 7);
            Assert.Equal(7, m_proxy.GetCodeCheckStatus(m_doc, id));

            m_addIn.Answer("GetDefaultMaterialId", new ElementId(9));
            Assert.Equal(new ElementId(9), m_proxy.GetDefaultMaterialId(m_doc, GeomObjectType.Plate));
            Assert.Equal(GeomObjectType.Plate, m_addIn.Received("GetDefaultMaterialId")[1]);

            m_proxy.CreateUndoItemForSteelElementsChanges(m_doc, true, TransactionStatus.Committed);
            // The document, the flag and the TransactionStatus arrive in their original order.
            Assert.Equal(new object[] { m_doc, true, TransactionStatus.Committed }, m_addIn.Received("CreateUndoItemForSteelElementsChanges"));

            m_proxy.ConnectionTypeOrInputChanged(m_doc, id, true);
            Assert.Equal(new object[] { m_doc, id, true }, m_addIn.Received("ConnectionTypeOrInputChanged"));
        }

        [Fact]
        public void GetObject_GivesBackTheAddInsOwnElementOrTheNativeOnesProxy()
        {
            // An element the add-in built itself, here a Recorder's instance rather than an
            // ISteelElementProxy, comes back from the proxy as that same object.
            var element = new Recorder<ISteelElement>().Instance;
            m_addIn.Answer("GetObject", element);
            Assert.Same(element, m_proxy.GetObject(m_doc, Guid.NewGuid()));

            // A native element's proxy is answered instead, and the caller gets a proxy over the
            // same native wrapper.
            var nativeElement = new ISteelElementNativeWrapper(new Recorder<ISteelElementBase>().Instance);
            m_addIn.Answer("GetObject", new ISteelElementProxy(nativeElement));
            Assert.Same(nativeElement, ((ISteelElementProxy)m_proxy.GetObject(m_doc, Guid.NewGuid())).getProxy());
        }

        [Fact]
        public void PointAndLoopMembers_CopyCoordinates()
        {
            // The two curves share the point (4, 0, 0), so the flattened end points below list
            // that point twice.
            var loop = new CurveLoop();
            loop.Append(new Curve(new XYZ(0, 0, 0), new XYZ(4, 0, 0)));
            loop.Append(new Curve(new XYZ(4, 0, 0), new XYZ(0, 3, 0)));
            // The answer is stored by name, so it also serves the two later overloads of
            // CreateExternalElement: true as the result and 5 as the first out value.
            m_addIn.Answer("CreateExternalElement", true, 5);

            Assert.True(m_proxy.CreateExternalElement(m_doc, new ElementId(1), GeomObjectType.Plate, new List<CurveLoop> { loop }, new List<Reference> { new Reference(new ElementId(3)) }, new XYZ(0, 0, 1), out int subelementId));

            Assert.Equal(5, subelementId);
            // Received returns the last call of that name, whichever overload it was, so each
            // check follows its own call.
            object[] args = m_addIn.Received("CreateExternalElement");
            // Arguments 3, 4 and 5 are the loop list, the reference list and the normal.
            var curves = ((IList<CurveLoop>)args[3]).Single().ToList();
            Assert.Equal(new[] { 0.0, 0, 0, 4, 0, 0, 4, 0, 0, 0, 3, 0 }, curves.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).SelectMany(p => new[] { p.X, p.Y, p.Z }));
            Assert.Equal(new ElementId(3), ((IList<Reference>)args[4]).Single().ElementId);
            Assert.Equal(1, ((XYZ)args[5]).Z);

            m_proxy.CreateExternalElement(m_doc, new ElementId(1), GeomObjectType.Bolt, new List<XYZ> { new XYZ(1, 2, 3) }, new List<Guid> { Guid.Empty });
            // In this overload index 3 is the list of points, and the Guid list follows it.
            Assert.Equal(2, ((IList<XYZ>)m_addIn.Received("CreateExternalElement")[3]).Single().Y);
            m_proxy.CreateExternalElement(m_doc, new ElementId(1), GeomObjectType.Bolt, new List<Reference>(), new XYZ(7, 8, 9), out subelementId);
            // This overload takes the point at index 4, after the reference list.
            Assert.Equal(9, ((XYZ)m_addIn.Received("CreateExternalElement")[4]).Z);
        }

        [Fact]
        public void ListSetAndMapMembers_ConvertElementByElement()
        {
            Guid cut = Guid.NewGuid();
            m_proxy.ElementsDeleted(m_doc, new List<ElementId> { new ElementId(1), new ElementId(2) }, new List<Guid> { cut });
            Assert.Equal(new[] { new ElementId(1), new ElementId(2) }, (IList<ElementId>)m_addIn.Received("ElementsDeleted")[1]);
            Assert.Equal(new[] { cut }, (IList<Guid>)m_addIn.Received("ElementsDeleted")[2]);

            m_proxy.OnCopyElements(m_doc, new HashSet<ElementId> { new ElementId(4), new ElementId(5) }, cut);
            // The set is compared with SetEquals because a set has no order to match.
            Assert.True(((ISet<ElementId>)m_addIn.Received("OnCopyElements")[1]).SetEquals(new[] { new ElementId(4), new ElementId(5) }));

            var ids = new Dictionary<ElementId, ElementId> { [new ElementId(4)] = new ElementId(40) };
            m_proxy.OnPasteElements(m_doc, cut, ids);
            // Assert.Equal treats two dictionaries with the same key and value pairs as equal.
            Assert.Equal(ids, (IDictionary<ElementId, ElementId>)m_addIn.Received("OnPasteElements")[2]);

            var uids = new Dictionary<Guid, Guid> { [cut] = Guid.NewGuid() };
            m_proxy.OnReplaceDummyParents(m_doc, new ElementId(6), true, uids);
            Assert.Equal(uids, (IDictionary<Guid, Guid>)m_addIn.Received("OnReplaceDummyParents")[3]);

            m_addIn.Answer("AddFabricationData", new List<ElementId> { new ElementId(8) });
            Assert.Equal(new[] { new ElementId(8) }, m_proxy.AddFabricationData(m_doc, new List<ElementId> { new ElementId(7) }, true));
            Assert.Equal(new[] { new ElementId(7) }, (IList<ElementId>)m_addIn.Received("AddFabricationData")[1]);

            var history = new SteelElementGeometryHistoryDataProxy();
            // The history list is checked by the identity of its native proxy at argument 5; the 0
            // and IntPtr.Zero arguments are not checked.
            m_proxy.TaskExecuted(m_doc, cut, 0, IntPtr.Zero, new HashSet<ElementId> { new ElementId(9) }, new List<SteelElementGeometryHistoryData> { new SteelElementGeometryHistoryData(history) });
            Assert.Same(history, ((IList<SteelElementGeometryHistoryData>)m_addIn.Received("TaskExecuted")[5]).Single().getProxy());
        }

        [Fact]
        public void OutPointerAndSizeMembers_ComeBackFromTheAddIn()
        {
            var buffer = new IntPtr(0x1000);
            Guid hash = Guid.NewGuid(), uniqueId = Guid.NewGuid();
            // The answer gives the result true, then the five out values in parameter order:
            // pointer, size, hash, id and the rejected list.
            m_addIn.Answer("CreateUserConnectionTemplate", true, buffer, 64, hash, uniqueId, new List<int> { 2 });
            Assert.True(m_proxy.CreateUserConnectionTemplate(m_doc, new ElementId(1), new List<Reference>(), new List<Reference>(), true, out IntPtr data, out int size, out Guid gotHash, out Guid gotId, out IList<int> rejected));
            // Pointer values are only compared as numbers; nothing is read through them here.
            Assert.Equal(new object[] { buffer, 64, hash, uniqueId }, new object[] { data, size, gotHash, gotId });
            Assert.Equal(new[] { 2 }, rejected);

            // ExecuteTask returns nothing, so the first answer slot holds null before the out
            // pointer and size.
            m_addIn.Answer("ExecuteTask", null, buffer, 16);
            m_proxy.ExecuteTask(m_doc, hash, new IntPtr(0x2000), 8, out IntPtr response, out int responseSize);
            Assert.Equal(new object[] { buffer, 16 }, new object[] { response, responseSize });
            // The input pointer at index 2 reaches the add-in unchanged.
            Assert.Equal(new IntPtr(0x2000), m_addIn.Received("ExecuteTask")[2]);

            m_addIn.Answer("GetDetailedParametersBuffer", 3, buffer);
            Assert.Equal(3, m_proxy.GetDetailedParametersBuffer(m_doc, new ElementId(1), out IntPtr parameters));
            Assert.Equal(buffer, parameters);

            m_addIn.Answer("GetSubelementInfo", null, new ElementId(12), 4);
            m_proxy.GetSubelementInfo(m_doc, hash, out ElementId parent, out int key);
            Assert.Equal(new object[] { new ElementId(12), 4 }, new object[] { parent, key });

            m_addIn.Answer("GetElementsToCheckout", null, new HashSet<ElementId> { new ElementId(13) });
            m_proxy.GetElementsToCheckout(m_doc, out ISet<ElementId> checkout);
            Assert.True(checkout.SetEquals(new[] { new ElementId(13) }));
        }

        [Fact]
        public void Nulls_StayNullBothWays()
        {
            m_proxy.ElementsDeleted(null, null, null);
            // A null document, list and list all reach the add-in as null.
            Assert.Equal(new object[] { null, null, null }, m_addIn.Received("ElementsDeleted"));

            // Unanswered members return null from the Recorder, and the proxy returns null rather
            // than a wrapped empty value.
            Assert.Null(m_proxy.GetDefaultMaterialId(m_doc, GeomObjectType.Plate));
            Assert.Null(m_proxy.AddFabricationData(m_doc, null, false));
            // GetObject has no answer in this test's fresh instance, so the null from the add-in
            // comes back as null, not as a proxy.
            Assert.Null(m_proxy.GetObject(m_doc, Guid.Empty));
            m_proxy.GetSubelementInfo(m_doc, Guid.Empty, out ElementId parent, out int key);
            Assert.Null(parent);
            // A null reference list goes in as null, and the unanswered out set comes back null.
            m_proxy.CreatePreviewDetailedConnection(m_doc, null, out ISet<ElementId> preview);
            Assert.Null(preview);
            Assert.Null(m_addIn.Received("CreatePreviewDetailedConnection")[1]);
        }

        [Fact]
        public void SteelModelCallback_RegistersItsCreatorOnceHoweverOftenTouched()
        {
            // The constructor has already asked the map for this creator, so it exists before
            // registration is touched.
            var creator = MapOfManagedWrapperCreators.get(typeof(ISteelModelCallback));
            // Calling the static registration and constructing a SteelModelCallback must leave the
            // same creator in place rather than a new one.
            SteelModelCallback.RegisterISteelModelCallback();
            new SteelModelCallback();

            Assert.NotNull(creator);
            Assert.Same(creator, MapOfManagedWrapperCreators.get(typeof(ISteelModelCallback)));
        }
    }
}

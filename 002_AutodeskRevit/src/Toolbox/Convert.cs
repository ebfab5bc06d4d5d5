using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;

namespace Autodesk.Revit.Toolbox
{
    /// <summary>
    /// Conversions between the native side's proxies and the public API classes. Values are
    /// copied, service data is wrapped, and null stays null.
    /// </summary>
    internal static class Convert
    {
        internal static void Proxy2API(HoleDefinitionServiceDataProxy proxy, out HoleDefinitionServiceData data)
        {
            data = proxy == null ? null : new HoleDefinitionServiceData(proxy);
        }

        internal static void Proxy2API(ModifyConnectionParametersServiceDataProxy proxy, out ModifyConnectionParametersServiceData data)
        {
            data = proxy == null ? null : new ModifyConnectionParametersServiceData(proxy);
        }

        internal static void Proxy2API(FramingProfileServiceDataProxy proxy, out FramingProfileServiceData data)
        {
            data = proxy == null ? null : new FramingProfileServiceData(proxy);
        }

        internal static void Proxy2API(SteelElementGeometryDataProxy proxy, out SteelElementGeometryData data)
        {
            data = proxy == null ? null : new SteelElementGeometryData(proxy);
        }

        internal static void Proxy2API(TransformProxy proxy, out Transform transform)
        {
            transform = ToAPI(proxy);
        }

        internal static void Proxy2API(XYZProxy proxy, out XYZ point)
        {
            point = ToAPI(proxy);
        }

        internal static void Proxy2API(ElementIdProxy proxy, out ElementId id)
        {
            id = ToAPI(proxy);
        }

        internal static void Proxy2API(ParameterValueProxy proxy, out ParameterValue value)
        {
            value = ToAPI(proxy);
        }

        internal static void Proxy2API(DocumentProxy proxy, out Document document)
        {
            document = ToAPI(proxy);
        }

        internal static void Proxy2API(ReferenceProxy proxy, out Reference reference)
        {
            reference = ToAPI(proxy);
        }

        internal static void Proxy2API(IList<ElementIdProxy> proxies, out IList<ElementId> ids)
        {
            ids = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(IList<Guid> ids, out IList<Guid> converted)
        {
            converted = Copy(ids, id => id);
        }

        internal static void Proxy2API(IList<ReferenceProxy> proxies, out IList<Reference> references)
        {
            references = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(IList<CurveLoopProxy> proxies, out IList<CurveLoop> loops)
        {
            loops = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(IList<XYZProxy> proxies, out IList<XYZ> points)
        {
            points = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(IList<SteelElementGeometryHistoryDataProxy> proxies, out IList<SteelElementGeometryHistoryData> data)
        {
            data = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(ISet<ElementIdProxy> proxies, out ISet<ElementId> ids)
        {
            ids = Copy(proxies, ToAPI);
        }

        internal static void Proxy2API(IDictionary<ElementIdProxy, ElementIdProxy> proxies, out IDictionary<ElementId, ElementId> ids)
        {
            ids = Copy(proxies, ToAPI, ToAPI);
        }

        internal static void Proxy2API(IDictionary<Guid, Guid> ids, out IDictionary<Guid, Guid> converted)
        {
            converted = Copy(ids, id => id, id => id);
        }

        /// <summary>
        /// A steel element coming from the native side: a managed wrapper gives back its managed
        /// element, anything else gets a new proxy.
        /// </summary>
        internal static void Proxy2API(ISteelElementBase native, out ISteelElement element)
        {
            if (native == null)
                element = null;
            else if (native is ISteelElementManagedWrapper wrapper)
                element = wrapper.getManagedISteelElement();
            else
                element = new ISteelElementProxy(native);
        }

        /// <summary>
        /// A steel element going to the native side: a proxy gives back its own native wrapper, any
        /// other element is wrapped by the creator registered for ISteelElement.
        /// </summary>
        internal static void API2Proxy(ISteelElement element, out ISteelElementBase native)
        {
            if (element == null)
                native = null;
            else if (element is ISteelElementProxy proxy)
                native = proxy.getProxy();
            else
                native = MapOfManagedWrapperCreators.get(typeof(ISteelElement)).createManagedWrapper(element) as ISteelElementBase;
        }

        internal static void API2Proxy(ISet<ElementId> ids, out ISet<ElementIdProxy> converted)
        {
            converted = Copy(ids, ToProxy);
        }

        internal static void API2Proxy(IList<Guid> ids, out IList<Guid> converted)
        {
            converted = Copy(ids, id => id);
        }

        internal static void API2Proxy(IList<int> keys, out IList<int> converted)
        {
            converted = Copy(keys, key => key);
        }

        internal static void API2Proxy(IList<ElementId> ids, out IList<ElementIdProxy> converted)
        {
            converted = Copy(ids, ToProxy);
        }

        internal static void API2Proxy(IDictionary<Guid, XYZ> points, out IDictionary<Guid, XYZProxy> converted)
        {
            converted = Copy(points, id => id, ToProxy);
        }

        internal static DocumentProxy ToProxy(Document document) => document?.getProxy();

        internal static ElementIdProxy ToProxy(ElementId id) => id?.getProxy();

        internal static XYZProxy ToProxy(XYZ point) => point?.getProxy();

        internal static ReferenceProxy ToProxy(Reference reference) => reference?.getProxy();

        internal static CurveLoopProxy ToProxy(CurveLoop loop) => loop?.getProxy();

        internal static SteelElementGeometryHistoryDataProxy ToProxy(SteelElementGeometryHistoryData data) => data?.getProxy();

        internal static Document ToAPI(DocumentProxy proxy) => proxy?.Document;

        internal static ElementId ToAPI(ElementIdProxy proxy) => proxy == null ? null : new ElementId(proxy.Value);

        internal static XYZ ToAPI(XYZProxy proxy) => proxy == null ? null : new XYZ(proxy.X, proxy.Y, proxy.Z);

        internal static Transform ToAPI(TransformProxy proxy) => proxy == null ? null : new Transform(ToAPI(proxy.Origin), ToAPI(proxy.BasisX), ToAPI(proxy.BasisY), ToAPI(proxy.BasisZ));

        internal static ParameterValue ToAPI(ParameterValueProxy proxy) => proxy == null ? null : new ParameterValue(proxy.Value);

        internal static Reference ToAPI(ReferenceProxy proxy) => proxy == null ? null : new Reference(ToAPI(proxy.ElementId));

        internal static CurveLoop ToAPI(CurveLoopProxy proxy)
        {
            if (proxy == null) return null;
            var loop = new CurveLoop();
            foreach (XYZProxy[] ends in proxy.Curves)
            {
                loop.Append(new Curve(ToAPI(ends[0]), ToAPI(ends[1])));
            }
            return loop;
        }

        internal static SteelElementGeometryHistoryData ToAPI(SteelElementGeometryHistoryDataProxy proxy) => proxy == null ? null : new SteelElementGeometryHistoryData(proxy);

        /// <summary>
        /// Converts a list, set or map element by element.
        /// </summary>
        internal static IList<TTo> Copy<TFrom, TTo>(IList<TFrom> list, Func<TFrom, TTo> convert) => list?.Select(convert).ToList();

        internal static ISet<TTo> Copy<TFrom, TTo>(ISet<TFrom> set, Func<TFrom, TTo> convert) => set == null ? null : new HashSet<TTo>(set.Select(convert));

        internal static IDictionary<TKeyTo, TValueTo> Copy<TKeyFrom, TValueFrom, TKeyTo, TValueTo>(IDictionary<TKeyFrom, TValueFrom> map, Func<TKeyFrom, TKeyTo> key, Func<TValueFrom, TValueTo> value)
        {
            return map?.ToDictionary(pair => key(pair.Key), pair => value(pair.Value));
        }
    }
}

using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Steel;
using static Autodesk.Revit.Toolbox.Convert;

namespace Autodesk.Revit
{
    // The converters that ISteelModelCallbackManagedWrapper calls, one class per kind of value,
    // each tg_namespace converting in the direction named by its arguments. The tag types only
    // choose the collection kind and carry no fields.

    internal struct _api_publictype_tag_ilist
    {
    }

    internal struct _api_publictype_tag_iset
    {
    }

    internal struct _api_publictype_tag_idictionary
    {
    }

    internal static class _api_unpublictype_document
    {
        internal static void tg_namespace(DocumentProxy proxy, ref Document document) => document = ToAPI(proxy);
    }

    internal static class _api_unpublictype_tag_namespace_elementid
    {
        internal static void tg_namespace(ElementIdProxy proxy, ref ElementId id) => id = ToAPI(proxy);
    }

    internal static class _api_unpublictype_tag_namespace_reference
    {
        internal static void tg_namespace(ReferenceProxy proxy, ref Reference reference) => reference = ToAPI(proxy);
    }

    internal static class _api_unpublictype_tag_publictype_xyz
    {
        internal static void tg_namespace(XYZProxy proxy, ref XYZ point) => point = ToAPI(proxy);
    }

    internal static class _api_unpublictype_tag_ilist_elementid
    {
        internal static void tg_namespace(IList<ElementIdProxy> proxies, ref IList<ElementId> ids, _api_publictype_tag_ilist tag) => ids = Copy(proxies, ToAPI);

        internal static void tg_namespace(IList<ElementId> ids, ref IList<ElementIdProxy> proxies, _api_publictype_tag_ilist tag) => proxies = Copy(ids, ToProxy);
    }

    internal static class _api_unpublictype_tag_ilist_guid
    {
        internal static void tg_namespace(IList<Guid> source, ref IList<Guid> target, _api_publictype_tag_ilist tag) => target = Copy(source, id => id);
    }

    internal static class _api_unpublictype_tag_ilist_int
    {
        internal static void tg_namespace(IList<int> source, ref IList<int> target, _api_publictype_tag_ilist tag) => target = Copy(source, value => value);
    }

    internal static class _api_unpublictype_tag_ilist_reference
    {
        internal static void tg_namespace(IList<ReferenceProxy> proxies, ref IList<Reference> references, _api_publictype_tag_ilist tag) => references = Copy(proxies, ToAPI);
    }

    internal static class _api_unpublictype_tag_ilist_curveloop
    {
        internal static void tg_namespace(IList<CurveLoopProxy> proxies, ref IList<CurveLoop> loops, _api_publictype_tag_ilist tag) => loops = Copy(proxies, ToAPI);
    }

    internal static class _api_unpublictype_tag_ilist_xyz
    {
        internal static void tg_namespace(IList<XYZProxy> proxies, ref IList<XYZ> points, _api_publictype_tag_ilist tag) => points = Copy(proxies, ToAPI);
    }

    internal static class _api_unpublictype_tag_iset_elementid
    {
        internal static void tg_namespace(ISet<ElementIdProxy> proxies, ref ISet<ElementId> ids, _api_publictype_tag_iset tag) => ids = Copy(proxies, ToAPI);

        internal static void tg_namespace(ISet<ElementId> ids, ref ISet<ElementIdProxy> proxies, _api_publictype_tag_iset tag) => proxies = Copy(ids, ToProxy);
    }

    internal static class _api_unpublictype_tag_idictionary_elementid_elementid
    {
        internal static void tg_namespace(IDictionary<ElementIdProxy, ElementIdProxy> proxies, ref IDictionary<ElementId, ElementId> ids, _api_publictype_tag_idictionary tag) => ids = Copy(proxies, ToAPI, ToAPI);
    }

    internal static class _api_unpublictype_tag_idictionary_guid_guid
    {
        internal static void tg_namespace(IDictionary<Guid, Guid> source, ref IDictionary<Guid, Guid> target, _api_publictype_tag_idictionary tag) => target = Copy(source, id => id, id => id);
    }

    internal static class _api_unpublictype_tag_publictype_proxy_steelelementgeometryhistorydata
    {
        internal static void tg_namespace(IList<SteelElementGeometryHistoryDataProxy> proxies, ref IList<SteelElementGeometryHistoryData> data, _api_publictype_tag_ilist tag) => data = Copy(proxies, ToAPI);
    }

    /// <summary>
    /// A steel element going to the native side: a proxy gives back its own native wrapper, any
    /// other element is wrapped by the creator registered for ISteelElement. The way back: a
    /// managed wrapper gives back its managed element, anything else gets a new proxy.
    /// </summary>
    internal static class _api_unpublictype_tag_steel_isteelelement_isteelelementbase
    {
        internal static void tg_namespace(ISteelElement element, ref ISteelElementBase native)
        {
            if (element == null)
                native = null;
            else if (element is ISteelElementProxy proxy)
                native = proxy.getProxy();
            else
                native = MapOfManagedWrapperCreators.get(typeof(ISteelElement)).createManagedWrapper(element) as ISteelElementBase;
        }

        internal static void tg_namespace(ISteelElementBase native, ref ISteelElement element)
        {
            if (native == null)
                element = null;
            else if (native is ISteelElementManagedWrapper wrapper)
                element = wrapper.getManagedISteelElement();
            else
                element = new ISteelElementProxy(native);
        }
    }
}

using System;
using System.Collections.Generic;
using Autodesk.Revit.Proxy.DB;
using static Autodesk.Revit.Toolbox.Convert;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// The ISteelElement members of the proxy: each is forwarded to the native wrapper, with the
    /// arguments converted on the way in and results and out values converted on the way back.
    /// </summary>
    internal partial class ISteelElementProxy
    {
        public bool IsValid() => m_proxy.IsValid();

        public bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryData pGeometryContainer) => m_proxy.GetGraphics(bShowDrivenModifiers, pGeometryContainer?.getProxy());

        public Transform GetTrickTransform() => ToAPI(m_proxy.GetTrickTransform());

        public bool TransformBy(Transform transform) => m_proxy.TransformBy(transform?.getProxy());

        public bool SetUserDefinedPointPosition(XYZ pos) => m_proxy.SetUserDefinedPointPosition(ToProxy(pos));

        public void UpdateFrom(ElementId id) => m_proxy.UpdateFrom(ToProxy(id));

        public IList<Guid> GetModifiers(bool createdByConn) => Copy(m_proxy.GetModifiers(createdByConn), id => id);

        public bool IsModifierCreatedByConn() => m_proxy.IsModifierCreatedByConn();

        public IList<Guid> GetConnectionInputIds() => Copy(m_proxy.GetConnectionInputIds(), id => id);

        public bool HasNonModifierSubelements() => m_proxy.HasNonModifierSubelements();

        public void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds)
        {
            m_proxy.GetSubelementsIds(out IList<Guid> ids, out IList<int> keys, out IList<Guid> parentIds);
            subelementsIds = Copy(ids, id => id);
            subelementsKeys = Copy(keys, key => key);
            directParentIds = Copy(parentIds, id => id);
        }

        public ElementId GetDriverId() => ToAPI(m_proxy.GetDriverId());

        public ParameterValue GetParameterValue(ElementId paramId) => ToAPI(m_proxy.GetParameterValue(ToProxy(paramId)));

        public bool SetParameterValue(ElementId paramId, ParameterValue value) => m_proxy.SetParameterValue(ToProxy(paramId), value?.getProxy());

        public bool IsParameterModifiable(ElementId paramId) => m_proxy.IsParameterModifiable(ToProxy(paramId));

        public CurveLoop GetCurveLoop() => ToAPI(m_proxy.GetCurveLoop());

        public bool GetNormal(out XYZ normal)
        {
            bool result = m_proxy.GetNormal(out XYZProxy native);
            normal = ToAPI(native);
            return result;
        }

        public bool IsEditable() => m_proxy.IsEditable();

        public bool IsSketchEditable() => m_proxy.IsSketchEditable();

        public void ListParams(out IList<ElementId> paramIds)
        {
            m_proxy.ListParams(out IList<ElementIdProxy> native);
            paramIds = Copy(native, ToAPI);
        }

        public void ListAllParams(out IList<ElementId> paramIds)
        {
            m_proxy.ListAllParams(out IList<ElementIdProxy> native);
            paramIds = Copy(native, ToAPI);
        }

        public bool IsParameterValid(ElementId paramId) => m_proxy.IsParameterValid(ToProxy(paramId));

        public GeomObjectType GetObjectType() => m_proxy.GetObjectType();

        public int GetSubelementKey() => m_proxy.GetSubelementKey();

        public void GetDeletionChildrenIds(out IList<ElementId> idsToDelete)
        {
            m_proxy.GetDeletionChildrenIds(out IList<ElementIdProxy> native);
            idsToDelete = Copy(native, ToAPI);
        }

        public Guid GetConnectionTypeGuid() => m_proxy.GetConnectionTypeGuid();

        public IList<Guid> GetConnectedElementsUids() => Copy(m_proxy.GetConnectedElementsUids(), id => id);

        public void ElementHardChanged() => m_proxy.ElementHardChanged();

        public void GetGripPoints(out IDictionary<Guid, XYZ> gripPoints)
        {
            m_proxy.GetGripPoints(out IDictionary<Guid, XYZProxy> native);
            gripPoints = Copy(native, id => id, ToAPI);
        }
    }
}

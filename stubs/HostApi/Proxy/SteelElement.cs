// Stand-in for the host application's native side (the host is not on these machines): the
// proxy-level ISteelElementBase that the host calls on a managed wrapper and that a managed
// ISteelElementProxy calls on the native side, and the host's object behind that proxy.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.Proxy.DB.Steel
{
    public interface ISteelElementBase : ProxyInterfaceBase
    {
        bool IsValid();
        bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryDataProxy pGeometryContainer);
        TransformProxy GetTrickTransform();
        bool TransformBy(TransformProxy transform);
        bool SetUserDefinedPointPosition(XYZProxy pos);
        void UpdateFrom(ElementIdProxy id);
        IList<Guid> GetModifiers(bool createdByConn);
        bool IsModifierCreatedByConn();
        IList<Guid> GetConnectionInputIds();
        bool HasNonModifierSubelements();
        void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds);
        ElementIdProxy GetDriverId();
        ParameterValueProxy GetParameterValue(ElementIdProxy paramId);
        bool SetParameterValue(ElementIdProxy paramId, ParameterValueProxy value);
        bool IsParameterModifiable(ElementIdProxy paramId);
        CurveLoopProxy GetCurveLoop();
        bool GetNormal(out XYZProxy normal);
        bool IsEditable();
        bool IsSketchEditable();
        void ListParams(out IList<ElementIdProxy> paramIds);
        void ListAllParams(out IList<ElementIdProxy> paramIds);
        bool IsParameterValid(ElementIdProxy paramId);
        GeomObjectTypeProxy GetObjectType();
        int GetSubelementKey();
        void GetDeletionChildrenIds(out IList<ElementIdProxy> idsToDelete);
        Guid GetConnectionTypeGuid();
        IList<Guid> GetConnectedElementsUids();
        void ElementHardChanged();
        void GetGripPoints(out IDictionary<Guid, XYZProxy> gripPoints);
    }

    /// <summary>
    /// Forwards each call to the native implementation it was made for.
    /// </summary>
    public class ISteelElementNativeWrapper : NativeObject, ISteelElementBase
    {
        private readonly ISteelElementBase m_native;

        public ISteelElementNativeWrapper(ISteelElementBase native)
        {
            m_native = native;
        }

        public bool IsValid() => m_native.IsValid();
        public bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryDataProxy pGeometryContainer) => m_native.GetGraphics(bShowDrivenModifiers, pGeometryContainer);
        public TransformProxy GetTrickTransform() => m_native.GetTrickTransform();
        public bool TransformBy(TransformProxy transform) => m_native.TransformBy(transform);
        public bool SetUserDefinedPointPosition(XYZProxy pos) => m_native.SetUserDefinedPointPosition(pos);
        public void UpdateFrom(ElementIdProxy id) => m_native.UpdateFrom(id);
        public IList<Guid> GetModifiers(bool createdByConn) => m_native.GetModifiers(createdByConn);
        public bool IsModifierCreatedByConn() => m_native.IsModifierCreatedByConn();
        public IList<Guid> GetConnectionInputIds() => m_native.GetConnectionInputIds();
        public bool HasNonModifierSubelements() => m_native.HasNonModifierSubelements();
        public void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds) => m_native.GetSubelementsIds(out subelementsIds, out subelementsKeys, out directParentIds);
        public ElementIdProxy GetDriverId() => m_native.GetDriverId();
        public ParameterValueProxy GetParameterValue(ElementIdProxy paramId) => m_native.GetParameterValue(paramId);
        public bool SetParameterValue(ElementIdProxy paramId, ParameterValueProxy value) => m_native.SetParameterValue(paramId, value);
        public bool IsParameterModifiable(ElementIdProxy paramId) => m_native.IsParameterModifiable(paramId);
        public CurveLoopProxy GetCurveLoop() => m_native.GetCurveLoop();
        public bool GetNormal(out XYZProxy normal) => m_native.GetNormal(out normal);
        public bool IsEditable() => m_native.IsEditable();
        public bool IsSketchEditable() => m_native.IsSketchEditable();
        public void ListParams(out IList<ElementIdProxy> paramIds) => m_native.ListParams(out paramIds);
        public void ListAllParams(out IList<ElementIdProxy> paramIds) => m_native.ListAllParams(out paramIds);
        public bool IsParameterValid(ElementIdProxy paramId) => m_native.IsParameterValid(paramId);
        public GeomObjectTypeProxy GetObjectType() => m_native.GetObjectType();
        public int GetSubelementKey() => m_native.GetSubelementKey();
        public void GetDeletionChildrenIds(out IList<ElementIdProxy> idsToDelete) => m_native.GetDeletionChildrenIds(out idsToDelete);
        public Guid GetConnectionTypeGuid() => m_native.GetConnectionTypeGuid();
        public IList<Guid> GetConnectedElementsUids() => m_native.GetConnectedElementsUids();
        public void ElementHardChanged() => m_native.ElementHardChanged();
        public void GetGripPoints(out IDictionary<Guid, XYZProxy> gripPoints) => m_native.GetGripPoints(out gripPoints);
    }
}

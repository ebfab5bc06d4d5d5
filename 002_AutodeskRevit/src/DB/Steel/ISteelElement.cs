using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// A steel element of an add-in's steel engine, which the host calls through a managed
    /// wrapper.
    /// </summary>
    public interface ISteelElement
    {
        bool IsValid();
        bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryData pGeometryContainer);
        Transform GetTrickTransform();
        bool TransformBy(Transform transform);
        bool SetUserDefinedPointPosition(XYZ pos);
        void UpdateFrom(ElementId id);
        IList<Guid> GetModifiers(bool createdByConn);
        bool IsModifierCreatedByConn();
        IList<Guid> GetConnectionInputIds();
        bool HasNonModifierSubelements();
        void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds);
        ElementId GetDriverId();
        ParameterValue GetParameterValue(ElementId paramId);
        bool SetParameterValue(ElementId paramId, ParameterValue value);
        bool IsParameterModifiable(ElementId paramId);
        CurveLoop GetCurveLoop();
        bool GetNormal(out XYZ normal);
        bool IsEditable();
        bool IsSketchEditable();
        void ListParams(out IList<ElementId> paramIds);
        void ListAllParams(out IList<ElementId> paramIds);
        bool IsParameterValid(ElementId paramId);
        GeomObjectType GetObjectType();
        int GetSubelementKey();
        void GetDeletionChildrenIds(out IList<ElementId> idsToDelete);
        Guid GetConnectionTypeGuid();
        IList<Guid> GetConnectedElementsUids();
        void ElementHardChanged();
        void GetGripPoints(out IDictionary<Guid, XYZ> gripPoints);
    }
}

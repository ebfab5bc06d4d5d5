using System;
using System.Collections.Generic;
using Autodesk.Revit.Proxy.DB;
using static Autodesk.Revit.Toolbox.Convert;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// The ISteelModelCallback members of the proxy: each is forwarded to the native wrapper, with
    /// the arguments converted on the way in and results and out values converted on the way back.
    /// </summary>
    internal partial class ISteelModelCallbackProxy
    {
        public void ElementsDeleted(Document doc, IList<ElementId> arrIdsDeleted, IList<Guid> arrUidsDeleted) => m_proxy.ElementsDeleted(ToProxy(doc), Copy(arrIdsDeleted, ToProxy), Copy(arrUidsDeleted, id => id));

        public ISteelElement GetObject(Document doc, Guid uid)
        {
            ISteelElement element = null;
            Proxy2API(m_proxy.GetObject(ToProxy(doc), uid), out element);
            return element;
        }

        public void OnCopyElements(Document SourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId) => m_proxy.OnCopyElements(ToProxy(SourceDoc), Copy(arrIdsCopied, ToProxy), cutId);

        public void InitializeTargetDoc(Document TargetDoc, Guid cutId) => m_proxy.InitializeTargetDoc(ToProxy(TargetDoc), cutId);

        public void OnPasteElements(Document TargetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap) => m_proxy.OnPasteElements(ToProxy(TargetDoc), cutId, Copy(idsMap, ToProxy, ToProxy));

        public void OnReplaceDummyParents(Document TargetDoc, ElementId DummyParentId, bool bAccepted, IDictionary<Guid, Guid> idsMap) => m_proxy.OnReplaceDummyParents(ToProxy(TargetDoc), ToProxy(DummyParentId), bAccepted, Copy(idsMap, id => id, id => id));

        public void AfterReplaceDummyParents(Document TargetDoc) => m_proxy.AfterReplaceDummyParents(ToProxy(TargetDoc));

        public void OnCutWillBeDestroyed(Guid cutd) => m_proxy.OnCutWillBeDestroyed(cutd);

        public void StartPasteEditMode(Document Doc) => m_proxy.StartPasteEditMode(ToProxy(Doc));

        public void StartDragging(Document Doc) => m_proxy.StartDragging(ToProxy(Doc));

        public void EndDragging(Document Doc) => m_proxy.EndDragging(ToProxy(Doc));

        public bool ReloadLatest(Document doc, string strCentralExtModelId, int nChangesAlreadySyncd) => m_proxy.ReloadLatest(ToProxy(doc), strCentralExtModelId, nChangesAlreadySyncd);

        public bool PrepareForCheckin(Document doc) => m_proxy.PrepareForCheckin(ToProxy(doc));

        public void CheckinEnded(Document doc) => m_proxy.CheckinEnded(ToProxy(doc));

        public bool ProjectBecomesCentral(Document doc) => m_proxy.ProjectBecomesCentral(ToProxy(doc));

        public void UpdateExternalModel(Document doc) => m_proxy.UpdateExternalModel(ToProxy(doc));

        public bool SaveModelData(Document doc) => m_proxy.SaveModelData(ToProxy(doc));

        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<Reference> parents, XYZ pickPoint, out int subelementId) => m_proxy.CreateExternalElement(ToProxy(doc), ToProxy(id), type, Copy(parents, ToProxy), ToProxy(pickPoint), out subelementId);

        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<CurveLoop> crvLoop, IList<Reference> parents, XYZ normal, out int subelementId) => m_proxy.CreateExternalElement(ToProxy(doc), ToProxy(id), type, Copy(crvLoop, ToProxy), Copy(parents, ToProxy), ToProxy(normal), out subelementId);

        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<XYZ> inputPoints, IList<Guid> inputPointsUids) => m_proxy.CreateExternalElement(ToProxy(doc), ToProxy(id), type, Copy(inputPoints, ToProxy), Copy(inputPointsUids, uid => uid));

        public bool CreateUserConnectionTemplate(Document ADoc, ElementId connectionId, IList<Reference> drivenMembers, IList<Reference> removedDrivenMembers, bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos)
        {
            bool result = m_proxy.CreateUserConnectionTemplate(ToProxy(ADoc), ToProxy(connectionId), Copy(drivenMembers, ToProxy), Copy(removedDrivenMembers, ToProxy), creationMode, out templateData, out nTemplateDataSize, out templateHash, out templateUniqueId, out IList<int> nativeRejectedDrivenMembersPos);
            rejectedDrivenMembersPos = Copy(nativeRejectedDrivenMembersPos, key => key);
            return result;
        }

        public void FreeBuffer(IntPtr buffer) => m_proxy.FreeBuffer(buffer);

        public void DelayedPropagationStarted(Document doc) => m_proxy.DelayedPropagationStarted(ToProxy(doc));

        public void DelayedPropagationEnded(Document doc) => m_proxy.DelayedPropagationEnded(ToProxy(doc));

        public bool AddFabricationDataFromUpgrader(Document doc, ISet<ElementId> ids) => m_proxy.AddFabricationDataFromUpgrader(ToProxy(doc), Copy(ids, ToProxy));

        public IList<ElementId> AddFabricationData(Document doc, IList<ElementId> ids, bool forceExecutionOfDelayedTasks) => Copy(m_proxy.AddFabricationData(ToProxy(doc), Copy(ids, ToProxy), forceExecutionOfDelayedTasks), ToAPI);

        public bool IsInputElementForADetailedConnection(Document doc, ElementId inputElementId) => m_proxy.IsInputElementForADetailedConnection(ToProxy(doc), ToProxy(inputElementId));

        public bool BreakConnection(Document doc, ElementId id) => m_proxy.BreakConnection(ToProxy(doc), ToProxy(id));

        public bool ConnectionTypeOrInputChanged(Document doc, ElementId id, bool bTypeChanged) => m_proxy.ConnectionTypeOrInputChanged(ToProxy(doc), ToProxy(id), bTypeChanged);

        public void ExecuteDelayedTask(Document doc) => m_proxy.ExecuteDelayedTask(ToProxy(doc));

        public void ExecuteConnectionUpdate(Document doc, string connectionUid, string strData) => m_proxy.ExecuteConnectionUpdate(ToProxy(doc), connectionUid, strData);

        public bool IsAnyTaskInProgress(Document document) => m_proxy.IsAnyTaskInProgress(ToProxy(document));

        public ElementId GetDefaultMaterialId(Document document, GeomObjectType type) => ToAPI(m_proxy.GetDefaultMaterialId(ToProxy(document), type));

        public void GetElementsToCheckout(Document document, out ISet<ElementId> ids)
        {
            m_proxy.GetElementsToCheckout(ToProxy(document), out ISet<ElementIdProxy> nativeIds);
            ids = Copy(nativeIds, ToAPI);
        }

        public int GetCodeCheckStatus(Document document, ElementId connectionId) => m_proxy.GetCodeCheckStatus(ToProxy(document), ToProxy(connectionId));

        public bool CreateUndoItemForSteelElementsChanges(Document document, bool bCommitting, TransactionStatus status) => m_proxy.CreateUndoItemForSteelElementsChanges(ToProxy(document), bCommitting, status);

        public void OnUndo(Document document, Guid uid) => m_proxy.OnUndo(ToProxy(document), uid);

        public void OnRedo(Document document, Guid uid) => m_proxy.OnRedo(ToProxy(document), uid);

        public bool AreChangesRegistered(Document document) => m_proxy.AreChangesRegistered(ToProxy(document));

        public void GetSubelementInfo(Document document, Guid uid, out ElementId parendId, out int subelementKey)
        {
            m_proxy.GetSubelementInfo(ToProxy(document), uid, out ElementIdProxy nativeParendId, out subelementKey);
            parendId = ToAPI(nativeParendId);
        }

        public void ClearUndoItemInfo(Document document, Guid uid) => m_proxy.ClearUndoItemInfo(ToProxy(document), uid);

        public void RequestSteelModelUpdateOnUpgrader(Document document, Guid uidUpgrader) => m_proxy.RequestSteelModelUpdateOnUpgrader(ToProxy(document), uidUpgrader);

        public bool CreatePreviewDetailedConnection(Document document, Reference selection, out ISet<ElementId> tempElements)
        {
            bool result = m_proxy.CreatePreviewDetailedConnection(ToProxy(document), ToProxy(selection), out ISet<ElementIdProxy> nativeTempElements);
            tempElements = Copy(nativeTempElements, ToAPI);
            return result;
        }

        public bool ConnectionOverrideParametersChanged(Document document, ElementId id) => m_proxy.ConnectionOverrideParametersChanged(ToProxy(document), ToProxy(id));

        public int GetDetailedParametersBuffer(Document doc, ElementId tempConnectionId, out IntPtr @params) => m_proxy.GetDetailedParametersBuffer(ToProxy(doc), ToProxy(tempConnectionId), out @params);

        public bool GetTaskData(Document document, Guid taskId, out IntPtr responseData, out int nResponseDataSize) => m_proxy.GetTaskData(ToProxy(document), taskId, out responseData, out nResponseDataSize);

        public void ExecuteTask(Document document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize) => m_proxy.ExecuteTask(ToProxy(document), taskId, taskData, taskDataSize, out responseData, out nResponseDataSize);

        public void TaskExecuted(Document document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<ElementId> graphicsCalculatedFor, IList<SteelElementGeometryHistoryData> geomData) => m_proxy.TaskExecuted(ToProxy(document), taskId, taskDataSize, taskData, Copy(graphicsCalculatedFor, ToProxy), Copy(geomData, ToProxy));

        public bool IsElementCalculating(Document document, ElementId elemId) => m_proxy.IsElementCalculating(ToProxy(document), ToProxy(elemId));

        public bool IsElementAboutToBeCalculated(Document document, ElementId elemId) => m_proxy.IsElementAboutToBeCalculated(ToProxy(document), ToProxy(elemId));

        public bool PropagateConnection(Document document, ElementId connectionId) => m_proxy.PropagateConnection(ToProxy(document), ToProxy(connectionId));

        public bool TaskExists(Document document, Guid taskId) => m_proxy.TaskExists(ToProxy(document), taskId);

        public bool ModifyExternalObject(Document doc, Guid extId, GeomObjectType type, IList<CurveLoop> crvLoop, XYZ normal) => m_proxy.ModifyExternalObject(ToProxy(doc), extId, type, Copy(crvLoop, ToProxy), ToProxy(normal));

        public bool AddConnectionIdRequiringRefresh(Document doc, ElementId connId) => m_proxy.AddConnectionIdRequiringRefresh(ToProxy(doc), ToProxy(connId));
    }
}

// Stand-in for the host application's native side (the host is not on these machines): the
// proxy-level ISteelModelCallbackBase that the host calls on a managed wrapper and that a managed
// ISteelModelCallbackProxy calls on the native side, and the host's object behind that proxy.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.Proxy.DB.Steel
{
    public interface ISteelModelCallbackBase : ProxyInterfaceBase
    {
        ISteelElementBase GetObject(DocumentProxy doc, Guid uid);
        void ElementsDeleted(DocumentProxy doc, IList<ElementIdProxy> arrIdsDeleted, IList<Guid> arrUidsDeleted);
        void OnCopyElements(DocumentProxy SourceDoc, ISet<ElementIdProxy> arrIdsCopied, Guid cutId);
        void InitializeTargetDoc(DocumentProxy TargetDoc, Guid cutId);
        void OnPasteElements(DocumentProxy TargetDoc, Guid cutId, IDictionary<ElementIdProxy, ElementIdProxy> idsMap);
        void OnReplaceDummyParents(DocumentProxy TargetDoc, ElementIdProxy elemId, bool bAccepted, IDictionary<Guid, Guid> idsMap);
        void AfterReplaceDummyParents(DocumentProxy TargetDoc);
        void OnCutWillBeDestroyed(Guid cutd);
        void StartPasteEditMode(DocumentProxy Doc);
        void StartDragging(DocumentProxy Doc);
        void EndDragging(DocumentProxy Doc);
        bool ReloadLatest(DocumentProxy doc, string strCentralExtModelId, int nChangesAlreadySyncd);
        bool PrepareForCheckin(DocumentProxy doc);
        void CheckinEnded(DocumentProxy doc);
        bool ProjectBecomesCentral(DocumentProxy doc);
        void UpdateExternalModel(DocumentProxy doc);
        bool SaveModelData(DocumentProxy doc);
        bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<ReferenceProxy> parents, XYZProxy pickPoint, out int subelementId);
        bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<CurveLoopProxy> crvLoop, IList<ReferenceProxy> parents, XYZProxy normal, out int subelementId);
        bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<XYZProxy> inputPoints, IList<Guid> inputPointsUids);
        bool CreateUserConnectionTemplate(DocumentProxy ADoc, ElementIdProxy connectionId, IList<ReferenceProxy> drivenMembers, IList<ReferenceProxy> removedDrivenMembers, bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos);
        void FreeBuffer(IntPtr buffer);
        void DelayedPropagationStarted(DocumentProxy doc);
        void DelayedPropagationEnded(DocumentProxy doc);
        bool AddFabricationDataFromUpgrader(DocumentProxy doc, ISet<ElementIdProxy> ids);
        IList<ElementIdProxy> AddFabricationData(DocumentProxy doc, IList<ElementIdProxy> ids, bool forceExecutionOfDelayedTasks);
        bool IsInputElementForADetailedConnection(DocumentProxy doc, ElementIdProxy inputElementId);
        bool BreakConnection(DocumentProxy doc, ElementIdProxy id);
        bool ConnectionTypeOrInputChanged(DocumentProxy doc, ElementIdProxy id, bool bTypeChanged);
        void ExecuteDelayedTask(DocumentProxy doc);
        void ExecuteConnectionUpdate(DocumentProxy doc, string connectionUid, string strData);
        bool IsAnyTaskInProgress(DocumentProxy document);
        ElementIdProxy GetDefaultMaterialId(DocumentProxy document, GeomObjectTypeProxy type);
        void GetElementsToCheckout(DocumentProxy document, out ISet<ElementIdProxy> ids);
        int GetCodeCheckStatus(DocumentProxy document, ElementIdProxy connectionId);
        bool CreateUndoItemForSteelElementsChanges(DocumentProxy document, bool bCommitting, TransactionStatusProxy status);
        void OnUndo(DocumentProxy document, Guid uid);
        void OnRedo(DocumentProxy document, Guid uid);
        bool AreChangesRegistered(DocumentProxy document);
        void GetSubelementInfo(DocumentProxy document, Guid uid, out ElementIdProxy parendId, out int subelementKey);
        void ClearUndoItemInfo(DocumentProxy document, Guid uid);
        void RequestSteelModelUpdateOnUpgrader(DocumentProxy document, Guid uidUpgrader);
        bool CreatePreviewDetailedConnection(DocumentProxy document, ReferenceProxy selection, out ISet<ElementIdProxy> tempElements);
        bool ConnectionOverrideParametersChanged(DocumentProxy document, ElementIdProxy id);
        int GetDetailedParametersBuffer(DocumentProxy doc, ElementIdProxy tempConnectionId, out IntPtr @params);
        bool GetTaskData(DocumentProxy document, Guid taskId, out IntPtr responseData, out int nResponseDataSize);
        void ExecuteTask(DocumentProxy document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize);
        void TaskExecuted(DocumentProxy document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<ElementIdProxy> graphicsCalculatedFor, IList<SteelElementGeometryHistoryDataProxy> geomData);
        bool IsElementCalculating(DocumentProxy document, ElementIdProxy elemId);
        bool IsElementAboutToBeCalculated(DocumentProxy document, ElementIdProxy elemId);
        bool PropagateConnection(DocumentProxy document, ElementIdProxy connectionId);
        bool TaskExists(DocumentProxy document, Guid taskId);
        bool ModifyExternalObject(DocumentProxy doc, Guid extId, GeomObjectTypeProxy type, IList<CurveLoopProxy> crvLoop, XYZProxy normal);
        bool AddConnectionIdRequiringRefresh(DocumentProxy doc, ElementIdProxy connId);
    }

    /// <summary>
    /// Forwards each call to the native implementation it was made for.
    /// </summary>
    public class ISteelModelCallbackNativeWrapper : NativeObject, ISteelModelCallbackBase
    {
        private readonly ISteelModelCallbackBase m_native;

        public ISteelModelCallbackNativeWrapper(ISteelModelCallbackBase native)
        {
            m_native = native;
        }

        public ISteelElementBase GetObject(DocumentProxy doc, Guid uid) => m_native.GetObject(doc, uid);
        public void ElementsDeleted(DocumentProxy doc, IList<ElementIdProxy> arrIdsDeleted, IList<Guid> arrUidsDeleted) => m_native.ElementsDeleted(doc, arrIdsDeleted, arrUidsDeleted);
        public void OnCopyElements(DocumentProxy SourceDoc, ISet<ElementIdProxy> arrIdsCopied, Guid cutId) => m_native.OnCopyElements(SourceDoc, arrIdsCopied, cutId);
        public void InitializeTargetDoc(DocumentProxy TargetDoc, Guid cutId) => m_native.InitializeTargetDoc(TargetDoc, cutId);
        public void OnPasteElements(DocumentProxy TargetDoc, Guid cutId, IDictionary<ElementIdProxy, ElementIdProxy> idsMap) => m_native.OnPasteElements(TargetDoc, cutId, idsMap);
        public void OnReplaceDummyParents(DocumentProxy TargetDoc, ElementIdProxy elemId, bool bAccepted, IDictionary<Guid, Guid> idsMap) => m_native.OnReplaceDummyParents(TargetDoc, elemId, bAccepted, idsMap);
        public void AfterReplaceDummyParents(DocumentProxy TargetDoc) => m_native.AfterReplaceDummyParents(TargetDoc);
        public void OnCutWillBeDestroyed(Guid cutd) => m_native.OnCutWillBeDestroyed(cutd);
        public void StartPasteEditMode(DocumentProxy Doc) => m_native.StartPasteEditMode(Doc);
        public void StartDragging(DocumentProxy Doc) => m_native.StartDragging(Doc);
        public void EndDragging(DocumentProxy Doc) => m_native.EndDragging(Doc);
        public bool ReloadLatest(DocumentProxy doc, string strCentralExtModelId, int nChangesAlreadySyncd) => m_native.ReloadLatest(doc, strCentralExtModelId, nChangesAlreadySyncd);
        public bool PrepareForCheckin(DocumentProxy doc) => m_native.PrepareForCheckin(doc);
        public void CheckinEnded(DocumentProxy doc) => m_native.CheckinEnded(doc);
        public bool ProjectBecomesCentral(DocumentProxy doc) => m_native.ProjectBecomesCentral(doc);
        public void UpdateExternalModel(DocumentProxy doc) => m_native.UpdateExternalModel(doc);
        public bool SaveModelData(DocumentProxy doc) => m_native.SaveModelData(doc);
        public bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<ReferenceProxy> parents, XYZProxy pickPoint, out int subelementId) => m_native.CreateExternalElement(doc, id, type, parents, pickPoint, out subelementId);
        public bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<CurveLoopProxy> crvLoop, IList<ReferenceProxy> parents, XYZProxy normal, out int subelementId) => m_native.CreateExternalElement(doc, id, type, crvLoop, parents, normal, out subelementId);
        public bool CreateExternalElement(DocumentProxy doc, ElementIdProxy id, GeomObjectTypeProxy type, IList<XYZProxy> inputPoints, IList<Guid> inputPointsUids) => m_native.CreateExternalElement(doc, id, type, inputPoints, inputPointsUids);
        public bool CreateUserConnectionTemplate(DocumentProxy ADoc, ElementIdProxy connectionId, IList<ReferenceProxy> drivenMembers, IList<ReferenceProxy> removedDrivenMembers, bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos) => m_native.CreateUserConnectionTemplate(ADoc, connectionId, drivenMembers, removedDrivenMembers, creationMode, out templateData, out nTemplateDataSize, out templateHash, out templateUniqueId, out rejectedDrivenMembersPos);
        public void FreeBuffer(IntPtr buffer) => m_native.FreeBuffer(buffer);
        public void DelayedPropagationStarted(DocumentProxy doc) => m_native.DelayedPropagationStarted(doc);
        public void DelayedPropagationEnded(DocumentProxy doc) => m_native.DelayedPropagationEnded(doc);
        public bool AddFabricationDataFromUpgrader(DocumentProxy doc, ISet<ElementIdProxy> ids) => m_native.AddFabricationDataFromUpgrader(doc, ids);
        public IList<ElementIdProxy> AddFabricationData(DocumentProxy doc, IList<ElementIdProxy> ids, bool forceExecutionOfDelayedTasks) => m_native.AddFabricationData(doc, ids, forceExecutionOfDelayedTasks);
        public bool IsInputElementForADetailedConnection(DocumentProxy doc, ElementIdProxy inputElementId) => m_native.IsInputElementForADetailedConnection(doc, inputElementId);
        public bool BreakConnection(DocumentProxy doc, ElementIdProxy id) => m_native.BreakConnection(doc, id);
        public bool ConnectionTypeOrInputChanged(DocumentProxy doc, ElementIdProxy id, bool bTypeChanged) => m_native.ConnectionTypeOrInputChanged(doc, id, bTypeChanged);
        public void ExecuteDelayedTask(DocumentProxy doc) => m_native.ExecuteDelayedTask(doc);
        public void ExecuteConnectionUpdate(DocumentProxy doc, string connectionUid, string strData) => m_native.ExecuteConnectionUpdate(doc, connectionUid, strData);
        public bool IsAnyTaskInProgress(DocumentProxy document) => m_native.IsAnyTaskInProgress(document);
        public ElementIdProxy GetDefaultMaterialId(DocumentProxy document, GeomObjectTypeProxy type) => m_native.GetDefaultMaterialId(document, type);
        public void GetElementsToCheckout(DocumentProxy document, out ISet<ElementIdProxy> ids) => m_native.GetElementsToCheckout(document, out ids);
        public int GetCodeCheckStatus(DocumentProxy document, ElementIdProxy connectionId) => m_native.GetCodeCheckStatus(document, connectionId);
        public bool CreateUndoItemForSteelElementsChanges(DocumentProxy document, bool bCommitting, TransactionStatusProxy status) => m_native.CreateUndoItemForSteelElementsChanges(document, bCommitting, status);
        public void OnUndo(DocumentProxy document, Guid uid) => m_native.OnUndo(document, uid);
        public void OnRedo(DocumentProxy document, Guid uid) => m_native.OnRedo(document, uid);
        public bool AreChangesRegistered(DocumentProxy document) => m_native.AreChangesRegistered(document);
        public void GetSubelementInfo(DocumentProxy document, Guid uid, out ElementIdProxy parendId, out int subelementKey) => m_native.GetSubelementInfo(document, uid, out parendId, out subelementKey);
        public void ClearUndoItemInfo(DocumentProxy document, Guid uid) => m_native.ClearUndoItemInfo(document, uid);
        public void RequestSteelModelUpdateOnUpgrader(DocumentProxy document, Guid uidUpgrader) => m_native.RequestSteelModelUpdateOnUpgrader(document, uidUpgrader);
        public bool CreatePreviewDetailedConnection(DocumentProxy document, ReferenceProxy selection, out ISet<ElementIdProxy> tempElements) => m_native.CreatePreviewDetailedConnection(document, selection, out tempElements);
        public bool ConnectionOverrideParametersChanged(DocumentProxy document, ElementIdProxy id) => m_native.ConnectionOverrideParametersChanged(document, id);
        public int GetDetailedParametersBuffer(DocumentProxy doc, ElementIdProxy tempConnectionId, out IntPtr @params) => m_native.GetDetailedParametersBuffer(doc, tempConnectionId, out @params);
        public bool GetTaskData(DocumentProxy document, Guid taskId, out IntPtr responseData, out int nResponseDataSize) => m_native.GetTaskData(document, taskId, out responseData, out nResponseDataSize);
        public void ExecuteTask(DocumentProxy document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize) => m_native.ExecuteTask(document, taskId, taskData, taskDataSize, out responseData, out nResponseDataSize);
        public void TaskExecuted(DocumentProxy document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<ElementIdProxy> graphicsCalculatedFor, IList<SteelElementGeometryHistoryDataProxy> geomData) => m_native.TaskExecuted(document, taskId, taskDataSize, taskData, graphicsCalculatedFor, geomData);
        public bool IsElementCalculating(DocumentProxy document, ElementIdProxy elemId) => m_native.IsElementCalculating(document, elemId);
        public bool IsElementAboutToBeCalculated(DocumentProxy document, ElementIdProxy elemId) => m_native.IsElementAboutToBeCalculated(document, elemId);
        public bool PropagateConnection(DocumentProxy document, ElementIdProxy connectionId) => m_native.PropagateConnection(document, connectionId);
        public bool TaskExists(DocumentProxy document, Guid taskId) => m_native.TaskExists(document, taskId);
        public bool ModifyExternalObject(DocumentProxy doc, Guid extId, GeomObjectTypeProxy type, IList<CurveLoopProxy> crvLoop, XYZProxy normal) => m_native.ModifyExternalObject(doc, extId, type, crvLoop, normal);
        public bool AddConnectionIdRequiringRefresh(DocumentProxy doc, ElementIdProxy connId) => m_native.AddConnectionIdRequiringRefresh(doc, connId);
    }
}

/*
 * Declares the callback contract for steel connection work, two status enums, and the class that
 * registers a wrapper factory for that contract. ISteelModelCallback lists the calls an
 * implementation must answer: copy and paste, dragging, check-in, undo and redo, creating external
 * elements, and running tasks. SteelModelCallback's static constructor calls
 * RegisterISteelModelCallback. That method runs ISteelModelCallbackInterfaceWrapperCreator.create
 * once, and the creator it builds later wraps an implementation in
 * ISteelModelCallbackManagedWrapper. The only state kept here is the static flag s_registered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Each member has an explicit value, so reordering the members never changes the integer
    /// behind a name; Unknown is 0 and so is the default value of an unassigned field of this type.
    /// </summary>
    public enum ExternalInputEffectOnConnectionStatus
    {
        Unknown     = 0,
        Unchanged   = 1,
        Changed     = 2,
        Missing     = 3   
    };

    /// <summary>
    /// UpToDate is 0, so a field of this enum type that is never assigned reads as UpToDate.
    /// </summary>
    public enum ExternalInputGeometryMode
    {
        UpToDate = 0,
        ShowOldGeometry = 1,
        UseSolidGeometry = 2,
    };


    /// <summary>
    /// Every member except ElementsDeleted carries ComVisible(false), which hides it from COM
    /// clients; ElementsDeleted is the one member left visible whenever the interface itself is
    /// exposed to COM.
    /// </summary>
    public interface ISteelModelCallback
    {
        void ElementsDeleted(Document doc, IList<ElementId> arrIdsDeleted, IList<Guid> arrUidsDeleted);

        [ComVisible(false)]
        ISteelElement GetObject(Document doc, Guid uid);

        /// <summary>
        /// OnCopyElements, InitializeTargetDoc and OnPasteElements take a Guid named cutId, and
        /// OnCutWillBeDestroyed takes one named cutd; the wrapper forwards each of these
        /// unconverted.
        /// </summary>
        [ComVisible(false)]
        void OnCopyElements(Document SourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId);
        [ComVisible(false)]
        void InitializeTargetDoc(Document TargetDoc, Guid cutId);

        /// <summary>
        /// idsMap maps ElementId to ElementId, whereas OnReplaceDummyParents below receives a
        /// Guid-to-Guid map.
        /// </summary>
        [ComVisible(false)]
        void OnPasteElements(Document TargetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap); 

        [ComVisible(false)]
        void OnReplaceDummyParents(Document TargetDoc, ElementId DummyParentId, bool bAccepted, IDictionary<Guid, Guid> idsMap);
        [ComVisible(false)]
        void AfterReplaceDummyParents(Document TargetDoc);

        [ComVisible(false)]
        void OnCutWillBeDestroyed(Guid cutd);

        [ComVisible(false)]
        void StartPasteEditMode(Document Doc);

        [ComVisible(false)]
        void StartDragging(Document Doc);

        [ComVisible(false)]
        void EndDragging(Document Doc);

        [ComVisible(false)]
        bool ReloadLatest(Document doc, string strCentralExtModelId, int nChangesAlreadySyncd);
        [ComVisible(false)]
        bool PrepareForCheckin(Document doc);
        [ComVisible(false)]
        void CheckinEnded(Document doc);
        [ComVisible(false)]
        bool ProjectBecomesCentral(Document doc);

        [ComVisible(false)]
        void UpdateExternalModel(Document doc);

        [ComVisible(false)]
        bool SaveModelData(Document doc);

        /// <summary>
        /// There are three overloads. The first creates from parent references and a pick point,
        /// the second from curve loops with parents and a normal, and the third from input points
        /// with their Guids. Only the first two report a sub-element id through an out parameter.
        /// </summary>
        [ComVisible(false)]
        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<Reference> parents, XYZ pickPoint, out int subelementId);
        [ComVisible(false)]
        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<CurveLoop> crvLoop, IList<Reference> parents, 
                                   XYZ normal, out int subelementId);
        [ComVisible(false)]
        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<XYZ> inputPoints, IList<Guid> inputPointsUids);
        /// <summary>
        /// Besides the success flag, an implementation hands back a raw template pointer with an
        /// int size, two Guids, and the positions of rejected driven members.
        /// </summary>
        [ComVisible(false)]
        bool CreateUserConnectionTemplate(Document ADoc, ElementId connectionId, IList<Reference> drivenMembers, IList<Reference> removedDrivenMembers,
                                          bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, 
                                          out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos);
        /// <summary>
        /// Takes only a raw pointer and no document.
        /// </summary>
        [ComVisible(false)]
        void FreeBuffer(IntPtr buffer);
        [ComVisible(false)]
        void DelayedPropagationStarted(Document doc);
        [ComVisible(false)]
        void DelayedPropagationEnded(Document doc);
        /// <summary>
        /// Takes ids as a set and returns a single flag, while AddFabricationData takes a list and
        /// returns a list of ids.
        /// </summary>
        [ComVisible(false)]
        bool AddFabricationDataFromUpgrader(Document doc, ISet<ElementId> ids);
        [ComVisible(false)]
        IList<ElementId> AddFabricationData(Document doc, IList<ElementId> ids, bool forceExecutionOfDelayedTasks);
        [ComVisible(false)]
        bool IsInputElementForADetailedConnection(Document doc, ElementId inputElementId);
        [ComVisible(false)]
        bool BreakConnection(Document doc, ElementId id);
        [ComVisible(false)]
        bool ConnectionTypeOrInputChanged(Document doc, ElementId id, bool bTypeChanged);
        [ComVisible(false)]
        void ExecuteDelayedTask(Document doc);
        [ComVisible(false)]
        void ExecuteConnectionUpdate(Document doc, string connectionUid, string strData);
        [ComVisible(false)]
        bool IsAnyTaskInProgress(Document document);
        [ComVisible(false)]
        ElementId GetDefaultMaterialId(Document document, GeomObjectType type);
        [ComVisible(false)]
        void GetElementsToCheckout(Document document, out ISet<ElementId> ids);
        [ComVisible(false)]
        int GetCodeCheckStatus(Document document, ElementId connectionId);
        [ComVisible(false)]
        bool CreateUndoItemForSteelElementsChanges(Document document, bool bCommitting, TransactionStatus status);
        [ComVisible(false)]
        void OnUndo(Document document, Guid uid);
        [ComVisible(false)]
        void OnRedo(Document document, Guid uid);
        [ComVisible(false)]
        bool AreChangesRegistered(Document document);
        [ComVisible(false)]
        void GetSubelementInfo(Document document, Guid uid, out ElementId parendId, out int subelementKey);
        [ComVisible(false)]
        void ClearUndoItemInfo(Document document, Guid uid);
        [ComVisible(false)]
        void RequestSteelModelUpdateOnUpgrader(Document document, Guid uidUpgrader);
        [ComVisible(false)]
        bool CreatePreviewDetailedConnection(Document document, Reference selection, out ISet<ElementId> tempElements);
        [ComVisible(false)]
        bool ConnectionOverrideParametersChanged(Document document, ElementId id);
        /// <summary>
        /// Here and in GetTaskData, ExecuteTask and TaskExecuted, data travels as raw IntPtr values
        /// with separate int sizes rather than as managed objects.
        /// </summary>
        [ComVisible(false)]
        int GetDetailedParametersBuffer(Document doc, ElementId tempConnectionId, out IntPtr @params);
        [ComVisible(false)]
        bool GetTaskData(Document document, Guid taskId, out IntPtr responseData, out int nResponseDataSize);
        [ComVisible(false)]
        void ExecuteTask(Document document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize);
        [ComVisible(false)]
        void TaskExecuted(Document document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<ElementId> graphicsCalculatedFor, IList<SteelElementGeometryHistoryData> geomData);
        [ComVisible(false)]
        bool IsElementCalculating(Document document, ElementId elemId);
        [ComVisible(false)]
        bool IsElementAboutToBeCalculated(Document document, ElementId elemId);
        [ComVisible(false)]
        bool PropagateConnection(Document document, ElementId connectionId);
        [ComVisible(false)]
        bool TaskExists(Document document, Guid taskId);
        [ComVisible(false)]
        bool ModifyExternalObject(Document doc, Guid extId, GeomObjectType type, IList<CurveLoop> crvLoop, XYZ normal);
        [ComVisible(false)]
        bool AddConnectionIdRequiringRefresh(Document doc, ElementId connId);
    }

    /// <summary>
    /// Has no instance members; its job is done by its static constructor.
    /// </summary>
    public class SteelModelCallback
    {
        /// <summary>
        /// Starts false and is set to true only after create() returns, so if create() throws, the
        /// next call to RegisterISteelModelCallback tries again.
        /// </summary>
        private static bool s_registered = false;
        internal static void RegisterISteelModelCallback()
        {
            // Through this method, create() runs at most once, so a second call neither builds
            // another creator nor makes that creator add itself to MapOfManagedWrapperCreators
            // again.
            if (!s_registered)
            {
                ISteelModelCallbackInterfaceWrapperCreator.create();
                s_registered = true;
            }
            return;
        }

        /// <summary>
        /// The runtime runs this once, before the first instance is built or any static member is
        /// used, so the first use of SteelModelCallback registers the wrapper creator without an
        /// explicit call.
        /// </summary>
        static SteelModelCallback()
        {
            RegisterISteelModelCallback();
        }
    };
}

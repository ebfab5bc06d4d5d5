/*
 * Adapts an ISteelModelCallback implementation to the proxy base class ISteelModelCallbackBase, so
 * calls that arrive with proxy types reach managed code with API types. Each forwarding method
 * follows the same path. It converts the proxy document and any ids, references, points, loops or
 * collections with Toolbox.Convert.Proxy2API, then calls the same-named method on
 * m_managedInstance. Results are turned back with Toolbox.Convert.API2Proxy or getProxy, and out
 * values are copied across. Single Guids, strings, ints and raw pointers pass through unconverted,
 * and every bool return and bool parameter is marshalled as a one-byte U1 value. The wrapped
 * instance is the only state the class holds.
 */
namespace Autodesk.Revit.DB.Steel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    internal class ISteelModelCallbackManagedWrapper : Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase
    {
        /// <summary>
        /// When the wrapper is built by createManagedWrapper, this is the non-null result of the
        /// as-cast, which is why the forwarding methods call it without a null check. It is
        /// protected, so a subclass reaches the same instance.
        /// </summary>
        protected ISteelModelCallback m_managedInstance;

        /// <summary>
        /// Stores the reference exactly as given; the constructor neither copies nor checks it.
        /// </summary>
        internal ISteelModelCallbackManagedWrapper(ISteelModelCallback managedInstance)
        {
            this.m_managedInstance = managedInstance;
        }

        /// <summary>
        /// The returned ISteelElement is converted back to a proxy base; a null element stays null.
        /// </summary>
        public virtual Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase GetObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Guid uid)
        {
            Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase native;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            // The uid is passed straight through; only the document needs converting before the
            // lookup.
            ISteelElement element = this.m_managedInstance.GetObject(document, uid);
            Toolbox.Convert.API2Proxy(element, out native);
            return native;
        }

        public virtual void ElementsDeleted(Autodesk.Revit.Proxy.DB.DocumentProxy doc, IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsDeleted, IList<Guid> arrUidsDeleted)
        {
            IList<Guid> uids;
            IList<ElementId> ids = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            // The id list and the Guid list each go through Proxy2API on their own. Single Guids
            // elsewhere in this class skip conversion, but a list of Guids here does not.
            Toolbox.Convert.Proxy2API(arrIdsDeleted, out ids);
            Toolbox.Convert.Proxy2API(arrUidsDeleted, out uids);
            this.m_managedInstance.ElementsDeleted(document, ids, uids);
        }

        public virtual void OnCopyElements(Autodesk.Revit.Proxy.DB.DocumentProxy SourceDoc, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsCopied, Guid cutId)
        {
            ISet<ElementId> ids = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(SourceDoc, out document);
            // The copied ids arrive as a proxy set and become an ISet<ElementId>; cutId goes
            // through unchanged.
            Toolbox.Convert.Proxy2API(arrIdsCopied, out ids);
            this.m_managedInstance.OnCopyElements(document, ids, cutId);
        }

        public virtual void InitializeTargetDoc(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Guid cutId)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(TargetDoc, out document);
            this.m_managedInstance.InitializeTargetDoc(document, cutId);
        }

        public virtual void OnPasteElements(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Guid cutId, IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> idsMap)
        {
            IDictionary<ElementId, ElementId> idMap = null;
            Document doc = null;
            Toolbox.Convert.Proxy2API(TargetDoc, out doc);
            // The map's type changes on both sides, keys and values alike, from proxy ids to
            // ElementIds before the call.
            Toolbox.Convert.Proxy2API(idsMap, out idMap);
            this.m_managedInstance.OnPasteElements(doc, cutId, idMap);
        }

        public virtual void OnReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, [MarshalAs(UnmanagedType.U1)] bool bAccepted, IDictionary<Guid, Guid> idsMap)
        {
            IDictionary<Guid, Guid> uidMap;
            ElementId id = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(TargetDoc, out document);
            // elemId becomes the DummyParentId argument of the interface. The Guid-to-Guid map is
            // still run through Proxy2API even though its key and value types stay the same.
            Toolbox.Convert.Proxy2API(elemId, out id);
            Toolbox.Convert.Proxy2API(idsMap, out uidMap);
            this.m_managedInstance.OnReplaceDummyParents(document, id, bAccepted, uidMap);
        }

        public virtual void AfterReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(TargetDoc, out document);
            this.m_managedInstance.AfterReplaceDummyParents(document);
        }

        /// <summary>
        /// Along with FreeBuffer, this is one of only two forwards with no document to convert, so
        /// the Guid goes straight to the implementation.
        /// </summary>
        public virtual void OnCutWillBeDestroyed(Guid cutd)
        {
            this.m_managedInstance.OnCutWillBeDestroyed(cutd);
        }

        public virtual void StartPasteEditMode(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(Doc, out document);
            this.m_managedInstance.StartPasteEditMode(document);
        }

        /// <summary>
        /// StartDragging and EndDragging are separate forwards, and the wrapper records nothing
        /// between them, so any pairing of the two is left to the implementation.
        /// </summary>
        public virtual void StartDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(Doc, out document);
            this.m_managedInstance.StartDragging(document);
        }

        public virtual void EndDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(Doc, out document);
            this.m_managedInstance.EndDragging(document);
        }

        /// <summary>
        /// The central model id string and the count of already synchronised changes are passed
        /// exactly as received; only the document is converted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReloadLatest(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string strCentralExtModelId, int nChangesAlreadySyncd)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            return this.m_managedInstance.ReloadLatest(document, strCentralExtModelId, nChangesAlreadySyncd);
        }

        /// <summary>
        /// PrepareForCheckin returns the implementation's flag, while CheckinEnded below is void
        /// and returns nothing to the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PrepareForCheckin(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            return this.m_managedInstance.PrepareForCheckin(document);
        }

        public virtual void CheckinEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.CheckinEnded(document);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ProjectBecomesCentral(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            return this.m_managedInstance.ProjectBecomesCentral(document);
        }

        /// <summary>
        /// Converts only the document; UpdateExternalModel and SaveModelData below share this
        /// one-argument shape, SaveModelData adding a bool result.
        /// </summary>
        public virtual void UpdateExternalModel(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.UpdateExternalModel(document);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveModelData(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            return this.m_managedInstance.SaveModelData(document);
        }

        /// <summary>
        /// subelementId is copied from the local num only after the call returns. For example, if
        /// the implementation sets num to 5 and returns true, the caller sees subelementId 5 and
        /// true. If the implementation throws, neither line after the call runs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy pickPoint, out int subelementId)
        {
            XYZ xyz;
            IList<Reference> references;
            ElementId id2 = null;
            bool flag;
            int num;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(id, out id2);
            Toolbox.Convert.Proxy2API(parents, out references);
            Toolbox.Convert.Proxy2API(pickPoint, out xyz);
            flag = this.m_managedInstance.CreateExternalElement(document, id2, type, references, xyz, out num);
            subelementId = num;
            return flag;
        }

        /// <summary>
        /// The curve loops are converted before the parent references but passed in the interface's
        /// order of loops, parents, normal. The normal is converted the same way as the pick point
        /// in the first overload.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy normal, out int subelementId)
        {
            XYZ xyz;
            IList<Reference> references;
            IList<CurveLoop> loops;
            ElementId id2 = null;
            bool flag;
            int num;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(id, out id2);
            Toolbox.Convert.Proxy2API(crvLoop, out loops);
            Toolbox.Convert.Proxy2API(parents, out references);
            Toolbox.Convert.Proxy2API(normal, out xyz);
            flag = this.m_managedInstance.CreateExternalElement(document, id2, type, loops, references, xyz, out num);
            subelementId = num;
            return flag;
        }

        /// <summary>
        /// Unlike the other two overloads, this one has no out sub-element id and returns the
        /// implementation's result directly. The input points and their Guids are converted as two
        /// separate lists.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.XYZProxy> inputPoints, IList<Guid> inputPointsUids)
        {
            IList<Guid> uids;
            IList<XYZ> points;
            ElementId id2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(id, out id2);
            Toolbox.Convert.Proxy2API(inputPoints, out points);
            Toolbox.Convert.Proxy2API(inputPointsUids, out uids);
            return this.m_managedInstance.CreateExternalElement(document, id2, type, points, uids);
        }

        /// <summary>
        /// Every out value is first received into a local and then copied to the proxy out
        /// parameter. The rejected positions list is converted from a managed IList&lt;int&gt; into
        /// the proxy list; a null list stays null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateUserConnectionTemplate(Autodesk.Revit.Proxy.DB.DocumentProxy ADoc, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> drivenMembers, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> removedDrivenMembers, [MarshalAs(UnmanagedType.U1)] bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos)
        {
            IList<int> rejected;
            IList<Reference> references;
            IList<Reference> removedReferences;
            ElementId id2 = null;
            bool flag;
            int num;
            Guid hash;
            Guid uniqueId;
            IntPtr data;
            Document document = null;
            Toolbox.Convert.Proxy2API(ADoc, out document);
            Toolbox.Convert.Proxy2API(connectionId, out id2);
            // drivenMembers and removedDrivenMembers are converted one by one and handed on in
            // that same order, before creationMode.
            Toolbox.Convert.Proxy2API(drivenMembers, out references);
            Toolbox.Convert.Proxy2API(removedDrivenMembers, out removedReferences);
            flag = this.m_managedInstance.CreateUserConnectionTemplate(document, id2, references, removedReferences, creationMode, out data, out num, out hash, out uniqueId, out rejected);
            // The raw template pointer is copied as is; this wrapper neither reads the buffer nor
            // releases it.
            templateData = data;
            nTemplateDataSize = num;
            templateHash = hash;
            templateUniqueId = uniqueId;
            Toolbox.Convert.API2Proxy(rejected, out rejectedDrivenMembersPos);
            return flag;
        }

        /// <summary>
        /// Only forwards the pointer; none of this class's methods call FreeBuffer on the pointers
        /// they pass back.
        /// </summary>
        public virtual void FreeBuffer(IntPtr buffer)
        {
            this.m_managedInstance.FreeBuffer(buffer);
        }

        /// <summary>
        /// DelayedPropagationStarted and DelayedPropagationEnded each convert only the document,
        /// and nothing about the propagation is tracked in this class between them.
        /// </summary>
        public virtual void DelayedPropagationStarted(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.DelayedPropagationStarted(document);
        }

        public virtual void DelayedPropagationEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.DelayedPropagationEnded(document);
        }

        /// <summary>
        /// The proxy id set becomes an ISet&lt;ElementId&gt;; the result is the implementation's
        /// flag, unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddFabricationDataFromUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy doc, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids)
        {
            ISet<ElementId> ids2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(ids, out ids2);
            return this.m_managedInstance.AddFabricationDataFromUpgrader(document, ids2);
        }

        /// <summary>
        /// forceExecutionOfDelayedTasks passes through as a one-byte bool. The ElementId list the
        /// implementation returns is turned back into a proxy id list by API2Proxy before being
        /// returned.
        /// </summary>
        public virtual IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> AddFabricationData(Autodesk.Revit.Proxy.DB.DocumentProxy doc, IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids, [MarshalAs(UnmanagedType.U1)] bool forceExecutionOfDelayedTasks)
        {
            IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> list;
            IList<ElementId> ids2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(ids, out ids2);
            IList<ElementId> source = this.m_managedInstance.AddFabricationData(document, ids2, forceExecutionOfDelayedTasks);
            Toolbox.Convert.API2Proxy(source, out list);
            return list;
        }

        /// <summary>
        /// This and the other single-id queries below, BreakConnection, IsElementCalculating,
        /// IsElementAboutToBeCalculated, PropagateConnection, ConnectionOverrideParametersChanged
        /// and AddConnectionIdRequiringRefresh, share one shape. Each converts the document and one
        /// id, then returns the implementation's bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInputElementForADetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy inputElementId)
        {
            ElementId id2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(inputElementId, out id2);
            return this.m_managedInstance.IsInputElementForADetailedConnection(document, id2);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool BreakConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id)
        {
            ElementId id2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(id, out id2);
            return this.m_managedInstance.BreakConnection(document, id2);
        }

        /// <summary>
        /// Same shape as the single-id queries, with bTypeChanged forwarded unchanged as an extra
        /// argument.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectionTypeOrInputChanged(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, [MarshalAs(UnmanagedType.U1)] bool bTypeChanged)
        {
            ElementId id2 = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(id, out id2);
            return this.m_managedInstance.ConnectionTypeOrInputChanged(document, id2, bTypeChanged);
        }

        public virtual void ExecuteDelayedTask(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.ExecuteDelayedTask(document);
        }

        /// <summary>
        /// connectionUid is a string here, not a Guid or ElementId, so it reaches the
        /// implementation with no conversion, as does strData.
        /// </summary>
        public virtual void ExecuteConnectionUpdate(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string connectionUid, string strData)
        {
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            this.m_managedInstance.ExecuteConnectionUpdate(document, connectionUid, strData);
        }

        /// <summary>
        /// The proxy parameter is named document, so the converted API document is held in
        /// document2; the methods below use the same naming.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsAnyTaskInProgress(Autodesk.Revit.Proxy.DB.DocumentProxy document)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            return this.m_managedInstance.IsAnyTaskInProgress(document2);
        }

        public virtual Autodesk.Revit.Proxy.DB.ElementIdProxy GetDefaultMaterialId(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type)
        {
            ElementId id;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            id = this.m_managedInstance.GetDefaultMaterialId(document2, type);
            // A null id is answered with null rather than a proxy, because calling getProxy on a
            // null id would throw a NullReferenceException.
            if (id != null)
            {
                return id.getProxy();
            }
            return null;
        }

        public virtual void GetElementsToCheckout(Autodesk.Revit.Proxy.DB.DocumentProxy document, out ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids)
        {
            ISet<ElementId> set;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            // The implementation fills a local set through its out parameter, which API2Proxy then
            // converts into the proxy set assigned to ids.
            this.m_managedInstance.GetElementsToCheckout(document2, out set);
            Toolbox.Convert.API2Proxy(set, out ids);
        }

        /// <summary>
        /// Returns the implementation's int unchanged; this class gives the number no meaning.
        /// </summary>
        public virtual int GetCodeCheckStatus(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId)
        {
            ElementId id = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(connectionId, out id);
            return this.m_managedInstance.GetCodeCheckStatus(document2, id);
        }

        /// <summary>
        /// bCommitting and the transaction status are forwarded as received; only the document goes
        /// through Proxy2API.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateUndoItemForSteelElementsChanges(Autodesk.Revit.Proxy.DB.DocumentProxy document, [MarshalAs(UnmanagedType.U1)] bool bCommitting, Autodesk.Revit.Proxy.DB.TransactionStatusProxy status)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            return this.m_managedInstance.CreateUndoItemForSteelElementsChanges(document2, bCommitting, status);
        }

        /// <summary>
        /// OnUndo, OnRedo and ClearUndoItemInfo all pass their Guid through unconverted and differ
        /// only in which implementation method they call.
        /// </summary>
        public virtual void OnUndo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            this.m_managedInstance.OnUndo(document2, uid);
        }

        public virtual void OnRedo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            this.m_managedInstance.OnRedo(document2, uid);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreChangesRegistered(Autodesk.Revit.Proxy.DB.DocumentProxy document)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            return this.m_managedInstance.AreChangesRegistered(document2);
        }

        public virtual void GetSubelementInfo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid, out Autodesk.Revit.Proxy.DB.ElementIdProxy parendId, out int subelementKey)
        {
            ElementId id;
            int num;
            Document doc = null;
            Toolbox.Convert.Proxy2API(document, out doc);
            this.m_managedInstance.GetSubelementInfo(doc, uid, out id, out num);
            // parendId is set on both branches and subelementKey right after, so both out
            // parameters are assigned on every path that returns normally. A null parent id
            // becomes a null proxy instead of a getProxy call on null.
            if (id == null)
            {
                parendId = null;
            }
            else
            {
                parendId = id.getProxy();
            }
            subelementKey = num;
        }

        public virtual void ClearUndoItemInfo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            this.m_managedInstance.ClearUndoItemInfo(document2, uid);
        }

        /// <summary>
        /// The upgrader Guid is forwarded unconverted; only the document is converted.
        /// </summary>
        public virtual void RequestSteelModelUpdateOnUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uidUpgrader)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            this.m_managedInstance.RequestSteelModelUpdateOnUpgrader(document2, uidUpgrader);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreatePreviewDetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ReferenceProxy selection, out ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> tempElements)
        {
            ISet<ElementId> ids;
            Reference reference = null;
            bool flag;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(selection, out reference);
            // The temporary element set is converted with API2Proxy before the flag is returned,
            // whatever value the flag has.
            flag = this.m_managedInstance.CreatePreviewDetailedConnection(document2, reference, out ids);
            Toolbox.Convert.API2Proxy(ids, out tempElements);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectionOverrideParametersChanged(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy id)
        {
            ElementId id2 = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(id, out id2);
            return this.m_managedInstance.ConnectionOverrideParametersChanged(document2, id2);
        }

        /// <summary>
        /// The engine's out pointer is passed back unchanged.
        /// </summary>
        public virtual int GetDetailedParametersBuffer(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy tempConnectionId, out IntPtr @params)
        {
            ElementId id2 = null;
            IntPtr buffer;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(tempConnectionId, out id2);
            // The int result is returned as given, and this class attaches no meaning to it.
            int num = this.m_managedInstance.GetDetailedParametersBuffer(document, id2, out buffer);
            @params = buffer;
            return num;
        }

        /// <summary>
        /// The pointer and size the engine sets are passed back unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetTaskData(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, out IntPtr responseData, out int nResponseDataSize)
        {
            bool flag;
            int num;
            IntPtr response;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            flag = this.m_managedInstance.GetTaskData(document2, taskId, out response, out num);
            // The pointer and size are copied even when the flag is false, so the caller always
            // receives whatever the implementation put there.
            responseData = response;
            nResponseDataSize = num;
            return flag;
        }

        public virtual void ExecuteTask(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize)
        {
            int num;
            IntPtr response;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            // The input pointer and size go in unconverted, and the response pointer and size come
            // back through locals. The wrapper neither reads nor releases either buffer.
            this.m_managedInstance.ExecuteTask(document2, taskId, taskData, taskDataSize, out response, out num);
            responseData = response;
            nResponseDataSize = num;
        }

        public virtual void TaskExecuted(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> graphicsCalculatedFor, IList<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> geomData)
        {
            IList<SteelElementGeometryHistoryData> history;
            ISet<ElementId> ids = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            // Size and pointer arrive in size-then-pointer order, matching the interface.
            // graphicsCalculatedFor and geomData are converted from proxy collections to API
            // collections before the call.
            Toolbox.Convert.Proxy2API(graphicsCalculatedFor, out ids);
            Toolbox.Convert.Proxy2API(geomData, out history);
            this.m_managedInstance.TaskExecuted(document2, taskId, taskDataSize, taskData, ids, history);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsElementCalculating(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId)
        {
            ElementId id = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(elemId, out id);
            return this.m_managedInstance.IsElementCalculating(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsElementAboutToBeCalculated(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId)
        {
            ElementId id = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(elemId, out id);
            return this.m_managedInstance.IsElementAboutToBeCalculated(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PropagateConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId)
        {
            ElementId id = null;
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            Toolbox.Convert.Proxy2API(connectionId, out id);
            return this.m_managedInstance.PropagateConnection(document2, id);
        }

        /// <summary>
        /// Only the document is converted; the task Guid has the same form used by GetTaskData,
        /// ExecuteTask and TaskExecuted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TaskExists(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId)
        {
            Document document2 = null;
            Toolbox.Convert.Proxy2API(document, out document2);
            return this.m_managedInstance.TaskExists(document2, taskId);
        }

        /// <summary>
        /// Unlike CreateExternalElement, the object is named by a Guid rather than an ElementId, so
        /// only the document, curve loops and normal are converted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ModifyExternalObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Guid extId, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, Autodesk.Revit.Proxy.DB.XYZProxy normal)
        {
            XYZ xyz;
            IList<CurveLoop> loops = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(crvLoop, out loops);
            Toolbox.Convert.Proxy2API(normal, out xyz);
            return this.m_managedInstance.ModifyExternalObject(document, extId, type, loops, xyz);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddConnectionIdRequiringRefresh(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy connId)
        {
            ElementId id = null;
            Document document = null;
            Toolbox.Convert.Proxy2API(doc, out document);
            Toolbox.Convert.Proxy2API(connId, out id);
            return this.m_managedInstance.AddConnectionIdRequiringRefresh(document, id);
        }

        /// <summary>
        /// Returns the exact instance given to the constructor, not a copy or a new wrapper.
        /// </summary>
        internal ISteelModelCallback getManagedISteelModelCallback()
        {
            return this.m_managedInstance;
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Adapts host proxy calls to a managed ISteelModelCallback. Each method converts proxy
    /// arguments to public API types, calls the managed instance, then converts results and out
    /// values back to proxies.
    /// </summary>
    internal class ISteelModelCallbackManagedWrapper : Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase
    {
        protected ISteelModelCallback m_managedInstance;

        internal ISteelModelCallbackManagedWrapper(ISteelModelCallback managedInstance)
        {
            this.m_managedInstance = managedInstance;
        }

        /// <summary>
        /// The returned ISteelElement is converted back to a proxy base. unnamed starts as null, so
        /// that null is what the conversion receives as its initial value.
        /// </summary>
        public virtual Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase GetObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Guid uid)
        {
            Guid g;
            Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase unnamed;
            Document element = null;
            _api_unpublictype_document.tg_namespace(doc, ref element);
            g = new Guid();
            g = uid;
            ISteelElement element3 = this.m_managedInstance.GetObject(element, g);
            unnamed = null;
            _api_unpublictype_tag_steel_isteelelement_isteelelementbase.tg_namespace(element3, ref unnamed);
            return unnamed;
        }

        /// <summary>
        /// Both deleted lists are converted separately. The id list and the Guid list are passed on
        /// as two independent lists.
        /// </summary>
        public virtual void ElementsDeleted(Autodesk.Revit.Proxy.DB.DocumentProxy doc, IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsDeleted, IList<Guid> arrUidsDeleted)
        {
            IList<Guid> list;
            IList<ElementId> ids = null;
            list = null;
            Document element = null;
            _api_unpublictype_document.tg_namespace(doc, ref element);
            ids = null;
            _api_publictype_tag_ilist guidTag, elementIdTag;
            _api_unpublictype_tag_ilist_elementid.tg_namespace(arrIdsDeleted, ref ids, elementIdTag);
            list = null;
            _api_unpublictype_tag_ilist_guid.tg_namespace(arrUidsDeleted, ref list, guidTag);
            this.m_managedInstance.ElementsDeleted(element, ids, list);
        }

        /// <summary>
        /// The cut id passed here is the key that the later paste callbacks use.
        /// </summary>
        public virtual void OnCopyElements(Autodesk.Revit.Proxy.DB.DocumentProxy SourceDoc, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsCopied, Guid cutId)
        {
            Guid guid;
            ISet<ElementId> ids = null;
            Document element = null;
            _api_unpublictype_document.tg_namespace(SourceDoc, ref element);
            ids = null;
            _api_publictype_tag_iset iset_elementid;
            _api_unpublictype_tag_iset_elementid.tg_namespace(arrIdsCopied, ref ids, iset_elementid);
            guid = new Guid();
            guid = cutId;
            this.m_managedInstance.OnCopyElements(element, ids, guid);
        }

        public virtual void InitializeTargetDoc(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Guid cutId)
        {
            Guid guid;
            Document document = null;
            _api_unpublictype_document.tg_namespace(TargetDoc, ref document);
            guid = new Guid();
            guid = cutId;
            this.m_managedInstance.InitializeTargetDoc(document, guid);
        }

        /// <summary>
        /// The id map is converted as a whole dictionary of proxy ids to public ids before the
        /// engine sees it.
        /// </summary>
        public virtual void OnPasteElements(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Guid cutId, IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> idsMap)
        {
            Guid guid;
            IDictionary<ElementId, ElementId> itemToElementIdItem = null;
            Document doc = null;
            _api_unpublictype_document.tg_namespace(TargetDoc, ref doc);
            guid = new Guid();
            guid = cutId;
            itemToElementIdItem = null;
            _api_publictype_tag_idictionary idictionary_elementid_elementid;
            _api_unpublictype_tag_idictionary_elementid_elementid.tg_namespace(idsMap, ref itemToElementIdItem, idictionary_elementid_elementid);
            this.m_managedInstance.OnPasteElements(doc, guid, itemToElementIdItem);
        }

        /// <summary>
        /// bAccepted is marshaled as a one-byte boolean, matching the attribute on the host side.
        /// </summary>
        public virtual void OnReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, [MarshalAs(UnmanagedType.U1)] bool bAccepted, IDictionary<Guid, Guid> idsMap)
        {
            IDictionary<Guid, Guid> itemToGuidItem;
            ElementId id = null;
            itemToGuidItem = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(TargetDoc, ref document);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(elemId, ref id);
            itemToGuidItem = null;
            _api_publictype_tag_idictionary idictionary_guid_guid;
            _api_unpublictype_tag_idictionary_guid_guid.tg_namespace(idsMap, ref itemToGuidItem, idictionary_guid_guid);
            this.m_managedInstance.OnReplaceDummyParents(document, id, bAccepted, itemToGuidItem);
        }

        public virtual void AfterReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(TargetDoc, ref document);
            this.m_managedInstance.AfterReplaceDummyParents(document);
        }

        public virtual void OnCutWillBeDestroyed(Guid cutd)
        {
            Guid guid;
            guid = new Guid();
            guid = cutd;
            this.m_managedInstance.OnCutWillBeDestroyed(guid);
        }

        public virtual void StartPasteEditMode(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(Doc, ref document);
            this.m_managedInstance.StartPasteEditMode(document);
        }

        public virtual void StartDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(Doc, ref document);
            this.m_managedInstance.StartDragging(document);
        }

        public virtual void EndDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(Doc, ref document);
            this.m_managedInstance.EndDragging(document);
        }

        /// <summary>
        /// U1 marshals the result as a single byte, which the host expects for a boolean return.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReloadLatest(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string strCentralExtModelId, int nChangesAlreadySyncd)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            return this.m_managedInstance.ReloadLatest(document, strCentralExtModelId, nChangesAlreadySyncd);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PrepareForCheckin(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            return this.m_managedInstance.PrepareForCheckin(document);
        }

        public virtual void CheckinEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.CheckinEnded(document);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ProjectBecomesCentral(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            return this.m_managedInstance.ProjectBecomesCentral(document);
        }

        public virtual void UpdateExternalModel(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.UpdateExternalModel(document);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveModelData(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            return this.m_managedInstance.SaveModelData(document);
        }

        /// <summary>
        /// The subelement id is copied from a local out value. That way the proxy out parameter is
        /// assigned only after the managed call returns.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy pickPoint, out int subelementId)
        {
            XYZ xyz;
            IList<Reference> references;
            ElementId id2 = null;
            references = null;
            xyz = null;
            bool flag;
            int num;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            references = null;
            _api_publictype_tag_ilist ilist_reference;
            _api_unpublictype_tag_ilist_reference.tg_namespace(parents, ref references, ilist_reference);
            xyz = null;
            _api_unpublictype_tag_publictype_xyz.tg_namespace(pickPoint, ref xyz);
            flag = this.m_managedInstance.CreateExternalElement(document, id2, type, references, xyz, out num);
            subelementId = num;
            return flag;
        }

        /// <summary>
        /// The curve loops are converted before parents and normal. The managed overload takes the
        /// loops ahead of the references, so the argument order differs from this one's converted
        /// order only in name.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy normal, out int subelementId)
        {
            XYZ xyz;
            IList<Reference> references;
            IList<CurveLoop> itemToCurveLoopItem;
            ElementId id2 = null;
            itemToCurveLoopItem = null;
            references = null;
            xyz = null;
            bool flag;
            int num;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            itemToCurveLoopItem = null;
            _api_publictype_tag_ilist ilist_reference, ilist_curveloop;
            _api_unpublictype_tag_ilist_curveloop.tg_namespace(crvLoop, ref itemToCurveLoopItem, ilist_curveloop);
            references = null;
            _api_unpublictype_tag_ilist_reference.tg_namespace(parents, ref references, ilist_reference);
            xyz = null;
            _api_unpublictype_tag_publictype_xyz.tg_namespace(normal, ref xyz);
            flag = this.m_managedInstance.CreateExternalElement(document, id2, type, itemToCurveLoopItem, references, xyz, out num);
            subelementId = num;
            return flag;
        }

        /// <summary>
        /// This overload has no out value. It passes the points and their uids as two parallel
        /// lists.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.XYZProxy> inputPoints, IList<Guid> inputPointsUids)
        {
            IList<Guid> list;
            IList<XYZ> itemToXYZItem;
            ElementId id2 = null;
            itemToXYZItem = null;
            list = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            itemToXYZItem = null;
            _api_publictype_tag_ilist ilist_guid, ilist_xyz;
            _api_unpublictype_tag_ilist_xyz.tg_namespace(inputPoints, ref itemToXYZItem, ilist_xyz);
            list = null;
            _api_unpublictype_tag_ilist_guid.tg_namespace(inputPointsUids, ref list, ilist_guid);
            return this.m_managedInstance.CreateExternalElement(document, id2, type, itemToXYZItem, list);
        }

        /// <summary>
        /// Every out value is first received into a local and then copied to the proxy out
        /// parameter. The rejected positions list is converted from a managed IList&lt;int&gt; into
        /// the proxy list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateUserConnectionTemplate(Autodesk.Revit.Proxy.DB.DocumentProxy ADoc, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> drivenMembers, IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> removedDrivenMembers, [MarshalAs(UnmanagedType.U1)] bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out Guid templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos)
        {
            IList<int> ilist;
            IList<Reference> references;
            IList<Reference> references2;
            ElementId id2 = null;
            references = null;
            ilist = null;
            references2 = null;
            bool flag;
            int num;
            Guid guid2;
            Guid guid4;
            IntPtr ptr;
            Document document = null;
            _api_unpublictype_document.tg_namespace(ADoc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(connectionId, ref id2);
            references = null;
            _api_publictype_tag_ilist ilist_int;
            _api_publictype_tag_ilist ilist_reference2, ilist_reference;
            _api_unpublictype_tag_ilist_reference.tg_namespace(drivenMembers, ref references, ilist_reference);
            references2 = null;
            _api_unpublictype_tag_ilist_reference.tg_namespace(removedDrivenMembers, ref references2, ilist_reference2);
            ptr = new IntPtr();
            guid2 = new Guid();
            guid4 = new Guid();
            ilist = null;
            flag = this.m_managedInstance.CreateUserConnectionTemplate(document, id2, references, references2, creationMode, out ptr, out num, out guid2, out guid4, out ilist);
            IntPtr ptr2 = ptr;
            templateData = ptr2;
            nTemplateDataSize = num;
            Guid candidate = guid2;
            templateHash = candidate;
            candidate = guid4;
            templateUniqueId = candidate;
            // Reset to null before conversion. If the engine returns null, the host receives
            // whatever the converter produces from null.
            rejectedDrivenMembersPos = null;
            _api_unpublictype_tag_ilist_int.tg_namespace(ilist, ref rejectedDrivenMembersPos, ilist_int);
            return flag;
        }

        /// <summary>
        /// Releases a buffer produced earlier by CreateUserConnectionTemplate, GetTaskData or
        /// ExecuteTask. The pointer is passed through unchanged.
        /// </summary>
        public virtual void FreeBuffer(IntPtr buffer)
        {
            IntPtr ptr;
            ptr = new IntPtr();
            ptr = buffer;
            this.m_managedInstance.FreeBuffer(ptr);
        }

        public virtual void DelayedPropagationStarted(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.DelayedPropagationStarted(document);
        }

        public virtual void DelayedPropagationEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.DelayedPropagationEnded(document);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddFabricationDataFromUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy doc, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids)
        {
            ISet<ElementId> ids2 = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            ids2 = null;
            _api_publictype_tag_iset iset_elementid;
            _api_unpublictype_tag_iset_elementid.tg_namespace(ids, ref ids2, iset_elementid);
            return this.m_managedInstance.AddFabricationDataFromUpgrader(document, ids2);
        }

        /// <summary>
        /// The result is converted with the same ElementId list converter, run in the
        /// managed-to-proxy direction.
        /// </summary>
        public virtual IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> AddFabricationData(Autodesk.Revit.Proxy.DB.DocumentProxy doc, IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids, [MarshalAs(UnmanagedType.U1)] bool forceExecutionOfDelayedTasks)
        {
            IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> list;
            IList<ElementId> ids2 = null;
            list = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            ids2 = null;
            _api_publictype_tag_ilist resultTag, ilist_elementid;
            _api_unpublictype_tag_ilist_elementid.tg_namespace(ids, ref ids2, ilist_elementid);
            IList<ElementId> source = this.m_managedInstance.AddFabricationData(document, ids2, forceExecutionOfDelayedTasks);
            list = null;
            _api_unpublictype_tag_ilist_elementid.tg_namespace(source, ref list, resultTag);
            return list;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInputElementForADetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy inputElementId)
        {
            ElementId id2 = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(inputElementId, ref id2);
            return this.m_managedInstance.IsInputElementForADetailedConnection(document, id2);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool BreakConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id)
        {
            ElementId id2 = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            return this.m_managedInstance.BreakConnection(document, id2);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectionTypeOrInputChanged(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, [MarshalAs(UnmanagedType.U1)] bool bTypeChanged)
        {
            ElementId id2 = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            return this.m_managedInstance.ConnectionTypeOrInputChanged(document, id2, bTypeChanged);
        }

        public virtual void ExecuteDelayedTask(Autodesk.Revit.Proxy.DB.DocumentProxy doc)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.ExecuteDelayedTask(document);
        }

        public virtual void ExecuteConnectionUpdate(Autodesk.Revit.Proxy.DB.DocumentProxy doc, string connectionUid, string strData)
        {
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            this.m_managedInstance.ExecuteConnectionUpdate(document, connectionUid, strData);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsAnyTaskInProgress(Autodesk.Revit.Proxy.DB.DocumentProxy document)
        {
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            return this.m_managedInstance.IsAnyTaskInProgress(document2);
        }

        /// <summary>
        /// A null id from the engine becomes a null proxy rather than a call on null.
        /// </summary>
        public virtual Autodesk.Revit.Proxy.DB.ElementIdProxy GetDefaultMaterialId(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type)
        {
            ElementId id;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id = this.m_managedInstance.GetDefaultMaterialId(document2, type);
            if (id != null)
            {
                return id.getProxy();
            }
            return null;
        }

        /// <summary>
        /// The engine fills a managed set. That set is converted into the proxy out set afterwards.
        /// </summary>
        public virtual void GetElementsToCheckout(Autodesk.Revit.Proxy.DB.DocumentProxy document, out ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids)
        {
            ISet<ElementId> set;
            set = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            set = null;
            this.m_managedInstance.GetElementsToCheckout(document2, out set);
            _api_publictype_tag_iset iset_elementid;
            ids = null;
            _api_unpublictype_tag_iset_elementid.tg_namespace(set, ref ids, iset_elementid);
        }

        public virtual int GetCodeCheckStatus(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId)
        {
            ElementId id = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(connectionId, ref id);
            return this.m_managedInstance.GetCodeCheckStatus(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreateUndoItemForSteelElementsChanges(Autodesk.Revit.Proxy.DB.DocumentProxy document, [MarshalAs(UnmanagedType.U1)] bool bCommitting, Autodesk.Revit.Proxy.DB.TransactionStatusProxy status)
        {
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            return this.m_managedInstance.CreateUndoItemForSteelElementsChanges(document2, bCommitting, status);
        }

        public virtual void OnUndo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid)
        {
            Guid guid;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = uid;
            this.m_managedInstance.OnUndo(document2, guid);
        }

        public virtual void OnRedo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid)
        {
            Guid guid;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = uid;
            this.m_managedInstance.OnRedo(document2, guid);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreChangesRegistered(Autodesk.Revit.Proxy.DB.DocumentProxy document)
        {
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            return this.m_managedInstance.AreChangesRegistered(document2);
        }

        /// <summary>
        /// parendId is set to null when the engine reports no parent id. Otherwise it is the parent
        /// id's proxy.
        /// </summary>
        public virtual void GetSubelementInfo(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uid, out Autodesk.Revit.Proxy.DB.ElementIdProxy parendId, out int subelementKey)
        {
            ElementId id;
            Guid guid;
            int num;
            Document doc = null;
            _api_unpublictype_document.tg_namespace(document, ref doc);
            guid = new Guid();
            guid = uid;
            id = null;
            this.m_managedInstance.GetSubelementInfo(doc, guid, out id, out num);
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
            Guid guid;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = uid;
            this.m_managedInstance.ClearUndoItemInfo(document2, guid);
        }

        public virtual void RequestSteelModelUpdateOnUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid uidUpgrader)
        {
            Guid guid;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = uidUpgrader;
            this.m_managedInstance.RequestSteelModelUpdateOnUpgrader(document2, guid);
        }

        /// <summary>
        /// Preview elements come back as a managed set and are converted to proxy ids for the host.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CreatePreviewDetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ReferenceProxy selection, out ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> tempElements)
        {
            ISet<ElementId> ids;
            Reference reference = null;
            ids = null;
            bool flag;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            reference = null;
            _api_unpublictype_tag_namespace_reference.tg_namespace(selection, ref reference);
            ids = null;
            flag = this.m_managedInstance.CreatePreviewDetailedConnection(document2, reference, out ids);
            _api_publictype_tag_iset iset_elementid;
            tempElements = null;
            _api_unpublictype_tag_iset_elementid.tg_namespace(ids, ref tempElements, iset_elementid);
            return flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ConnectionOverrideParametersChanged(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy id)
        {
            ElementId id2 = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(id, ref id2);
            return this.m_managedInstance.ConnectionOverrideParametersChanged(document2, id2);
        }

        /// <summary>
        /// The out pointer starts as IntPtr.Zero, so it holds zero unless the engine sets it.
        /// </summary>
        public virtual int GetDetailedParametersBuffer(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy tempConnectionId, out IntPtr @params)
        {
            ElementId id2 = null;
            IntPtr zero;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id2 = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(tempConnectionId, ref id2);
            zero = IntPtr.Zero;
            int num = this.m_managedInstance.GetDetailedParametersBuffer(document, id2, out zero);
            IntPtr destination = zero;
            @params = destination;
            return num;
        }

        /// <summary>
        /// The response pointer starts as IntPtr.Zero. Only the pointer and size the engine sets
        /// are passed back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetTaskData(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, out IntPtr responseData, out int nResponseDataSize)
        {
            Guid guid;
            bool flag;
            int num;
            IntPtr zero;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = taskId;
            zero = IntPtr.Zero;
            flag = this.m_managedInstance.GetTaskData(document2, guid, out zero, out num);
            IntPtr destination = zero;
            responseData = destination;
            nResponseDataSize = num;
            return flag;
        }

        /// <summary>
        /// The incoming task pointer is forwarded, not copied. The response pointer and size come
        /// back through out parameters.
        /// </summary>
        public virtual void ExecuteTask(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize)
        {
            IntPtr ptr;
            Guid guid;
            int num;
            IntPtr zero;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = taskId;
            ptr = new IntPtr();
            ptr = taskData;
            zero = IntPtr.Zero;
            this.m_managedInstance.ExecuteTask(document2, guid, ptr, taskDataSize, out zero, out num);
            IntPtr destination = zero;
            responseData = destination;
            nResponseDataSize = num;
        }

        /// <summary>
        /// Both the set of ids with computed graphics and the geometry history list are converted
        /// before the engine is notified.
        /// </summary>
        public virtual void TaskExecuted(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> graphicsCalculatedFor, IList<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> geomData)
        {
            IntPtr ptr;
            Guid guid;
            IList<SteelElementGeometryHistoryData> managedInstance;
            ISet<ElementId> ids = null;
            managedInstance = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = taskId;
            ptr = new IntPtr();
            ptr = taskData;
            ids = null;
            _api_publictype_tag_ilist ilist_geometrydata;
            _api_publictype_tag_iset iset_elementid;
            _api_unpublictype_tag_iset_elementid.tg_namespace(graphicsCalculatedFor, ref ids, iset_elementid);
            managedInstance = null;
            _api_unpublictype_tag_publictype_proxy_steelelementgeometryhistorydata.tg_namespace(geomData, ref managedInstance, ilist_geometrydata);
            this.m_managedInstance.TaskExecuted(document2, guid, taskDataSize, ptr, ids, managedInstance);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsElementCalculating(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId)
        {
            ElementId id = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(elemId, ref id);
            return this.m_managedInstance.IsElementCalculating(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsElementAboutToBeCalculated(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId)
        {
            ElementId id = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(elemId, ref id);
            return this.m_managedInstance.IsElementAboutToBeCalculated(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PropagateConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId)
        {
            ElementId id = null;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(connectionId, ref id);
            return this.m_managedInstance.PropagateConnection(document2, id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TaskExists(Autodesk.Revit.Proxy.DB.DocumentProxy document, Guid taskId)
        {
            Guid guid;
            Document document2 = null;
            _api_unpublictype_document.tg_namespace(document, ref document2);
            guid = new Guid();
            guid = taskId;
            return this.m_managedInstance.TaskExists(document2, guid);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ModifyExternalObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Guid extId, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, Autodesk.Revit.Proxy.DB.XYZProxy normal)
        {
            Guid guid;
            XYZ xyz;
            IList<CurveLoop> itemToCurveLoopItem = null;
            xyz = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            guid = new Guid();
            guid = extId;
            itemToCurveLoopItem = null;
            _api_publictype_tag_ilist ilist_curveloop;
            _api_unpublictype_tag_ilist_curveloop.tg_namespace(crvLoop, ref itemToCurveLoopItem, ilist_curveloop);
            xyz = null;
            _api_unpublictype_tag_publictype_xyz.tg_namespace(normal, ref xyz);
            return this.m_managedInstance.ModifyExternalObject(document, guid, type, itemToCurveLoopItem, xyz);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddConnectionIdRequiringRefresh(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy connId)
        {
            ElementId id = null;
            Document document = null;
            _api_unpublictype_document.tg_namespace(doc, ref document);
            id = null;
            _api_unpublictype_tag_namespace_elementid.tg_namespace(connId, ref id);
            return this.m_managedInstance.AddConnectionIdRequiringRefresh(document, id);
        }

        internal ISteelModelCallback getManagedISteelModelCallback()
        {
            return this.m_managedInstance;
        }
    }
}

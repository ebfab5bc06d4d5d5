/*
 * Exposes a managed ISteelElement to native code through the ISteelElementBase proxy interface.
 * Each method takes proxy-typed arguments, turns them into API objects with
 * Toolbox.Convert.Proxy2API, calls the same-named method on the held element, and converts object,
 * list or dictionary results back with getProxy or Toolbox.Convert.API2Proxy. Bool, Guid, int and
 * void results pass straight through. Single-object results that come back null are handed to the
 * native side as null. The wrapper holds no state beyond the element reference set in the
 * constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace Autodesk.Revit.DB.Steel
{

    internal class ISteelElementManagedWrapper : Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase
    {
        // Could be any interface of this class.
        protected ISteelElement m_managedInstance;

        internal ISteelElementManagedWrapper(ISteelElement managedInstance)
        {
            // Every method below dereferences this reference, so it needs to be non-null before
            // any call arrives.
            m_managedInstance = managedInstance;
        }

        /// <summary>
        /// U1 marshals the bool as a single byte for the native caller; the same attribute recurs
        /// on each bool parameter and result below.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValid()
        {
            return m_managedInstance.IsValid();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetGraphics([MarshalAs(UnmanagedType.U1)] bool bShowDrivenModifiers, Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy pGeometryContainer)
        {
            // Proxy2API builds the API-side container from the proxy; the element receives that
            // converted object together with the flag, and its bool answer is returned as is.
            SteelElementGeometryData convertedpGeometryContainer = null;
            Toolbox.Convert.Proxy2API(pGeometryContainer, out convertedpGeometryContainer);
            return m_managedInstance.GetGraphics(bShowDrivenModifiers, convertedpGeometryContainer);
        }

        public virtual Autodesk.Revit.Proxy.DB.TransformProxy GetTrickTransform()
        {
            // A null transform stays null; otherwise its proxy is downcast with 'as', which would
            // also give null if the proxy were not a TransformProxy.
            Transform result = m_managedInstance.GetTrickTransform();
            if (result == null)
                return null;
            else
                return result.getProxy() as Autodesk.Revit.Proxy.DB.TransformProxy;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TransformBy(Autodesk.Revit.Proxy.DB.TransformProxy transform)
        {
            // Same convert-then-forward shape as GetGraphics; SetUserDefinedPointPosition and
            // UpdateFrom below repeat it for an XYZ and an ElementId.
            Transform convertedTransform = null;
            Toolbox.Convert.Proxy2API(transform, out convertedTransform);
            return m_managedInstance.TransformBy(convertedTransform);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetUserDefinedPointPosition(Autodesk.Revit.Proxy.DB.XYZProxy pos)
        {
            XYZ convertedPos = null;
            Toolbox.Convert.Proxy2API(pos, out convertedPos);
            return m_managedInstance.SetUserDefinedPointPosition(convertedPos);
        }

        public virtual void UpdateFrom(Autodesk.Revit.Proxy.DB.ElementIdProxy id)
        {
            ElementId convertedid = null;
            Toolbox.Convert.Proxy2API(id, out convertedid);
            m_managedInstance.UpdateFrom(convertedid);
        }

        public virtual System.Collections.Generic.IList<System.Guid> GetModifiers([MarshalAs(UnmanagedType.U1)] bool createdByConn)
        {
            System.Collections.Generic.IList<System.Guid> converted = null;
            // The element's list is converted into the proxy form.
            System.Collections.Generic.IList<System.Guid> modifiers = m_managedInstance.GetModifiers(createdByConn);
            Toolbox.Convert.API2Proxy(modifiers, out converted);
            return converted;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsModifierCreatedByConn()
        {
            return m_managedInstance.IsModifierCreatedByConn();
        }

        public virtual System.Collections.Generic.IList<System.Guid> GetConnectionInputIds()
        {
            System.Collections.Generic.IList<System.Guid> converted = null;
            // Like GetModifiers, the Guid list from the element still goes through API2Proxy
            // before it reaches the native caller.
            System.Collections.Generic.IList<System.Guid> inputIds = m_managedInstance.GetConnectionInputIds();
            Toolbox.Convert.API2Proxy(inputIds, out converted);
            return converted;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HasNonModifierSubelements()
        {
            return m_managedInstance.HasNonModifierSubelements();
        }

        public virtual void GetSubelementsIds(out System.Collections.Generic.IList<System.Guid> subelementsIds, out System.Collections.Generic.IList<System.Int32> subelementsKeys, out System.Collections.Generic.IList<System.Guid> directParentIds)
        {
            // These locals receive the element's three lists exactly as it returns them; the three
            // API2Proxy calls after the element call produce the out values, so none is assigned
            // if that call throws.
            System.Collections.Generic.IList<System.Guid> convertedsubelementsIds = null;
            System.Collections.Generic.IList<System.Int32> convertedsubelementsKeys = null;
            System.Collections.Generic.IList<System.Guid> convertedDirectParentIds = null;
            m_managedInstance.GetSubelementsIds(out convertedsubelementsIds, out convertedsubelementsKeys, out convertedDirectParentIds);
            Toolbox.Convert.API2Proxy(convertedsubelementsIds, out subelementsIds);
            Toolbox.Convert.API2Proxy(convertedsubelementsKeys, out subelementsKeys);
            Toolbox.Convert.API2Proxy(convertedDirectParentIds, out directParentIds);
        }

        public virtual Autodesk.Revit.Proxy.DB.ElementIdProxy GetDriverId()
        {
            // ElementId's getProxy result is returned without a downcast, unlike the Transform and
            // ParameterValue cases; a null id stays null.
            ElementId result = m_managedInstance.GetDriverId();
            if (result == null)
                return null;
            else
                return result.getProxy();
        }

        public virtual Autodesk.Revit.Proxy.DB.ParameterValueProxy GetParameterValue(Autodesk.Revit.Proxy.DB.ElementIdProxy paramId)
        {
            ParameterValue result;
            ElementId convertedParamId = null;
            // The parameter id is converted before the lookup; IsParameterModifiable and
            // IsParameterValid below convert it the same way.
            Toolbox.Convert.Proxy2API(paramId, out convertedParamId);
            result = m_managedInstance.GetParameterValue(convertedParamId);
            // A null value from the element gives a null proxy; otherwise the proxy is downcast
            // with 'as' to ParameterValueProxy.
            if (result == null)
                return null;
            else
                return result.getProxy() as Autodesk.Revit.Proxy.DB.ParameterValueProxy;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetParameterValue(Autodesk.Revit.Proxy.DB.ElementIdProxy paramId, Autodesk.Revit.Proxy.DB.ParameterValueProxy value)
        {
            ParameterValue convertedvalue = null;
            ElementId convertedParamId = null;
            // Both the id and the value are converted before the element is called, and the
            // element's bool is returned unchanged.
            Toolbox.Convert.Proxy2API(paramId, out convertedParamId);
            Toolbox.Convert.Proxy2API(value, out convertedvalue);
            return m_managedInstance.SetParameterValue(convertedParamId, convertedvalue);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsParameterModifiable(Autodesk.Revit.Proxy.DB.ElementIdProxy paramId)
        {
            ElementId convertedParamId = null;
            Toolbox.Convert.Proxy2API(paramId, out convertedParamId);
            return m_managedInstance.IsParameterModifiable(convertedParamId);
        }

        public virtual Autodesk.Revit.Proxy.DB.CurveLoopProxy GetCurveLoop()
        {
            CurveLoop result = m_managedInstance.GetCurveLoop();
            // A null curve loop stays null; otherwise its proxy is returned directly.
            if (result == null)
                return null;
            else
                return result.getProxy();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetNormal(out Autodesk.Revit.Proxy.DB.XYZProxy normal)
        {
            XYZ convertednormal = null;
            // The bool result and the normal are handled separately: a null XYZ from the element
            // gives a null out proxy whatever the bool is, and the bool is returned unchanged.
            bool result = m_managedInstance.GetNormal(out convertednormal);
            if (convertednormal == null)
                normal = null;
            else
                normal = convertednormal.getProxy();

            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsEditable()
        {
            return m_managedInstance.IsEditable();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSketchEditable()
        {
            return m_managedInstance.IsSketchEditable();
        }

        public virtual void ListParams(out System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> paramIds)
        {
            System.Collections.Generic.IList<ElementId> converted = null;
            // The element fills an ElementId list, and API2Proxy turns it into the proxy id list
            // written to the out parameter; ListAllParams and GetDeletionChildrenIds follow the
            // same path.
            m_managedInstance.ListParams(out converted);
            Toolbox.Convert.API2Proxy(converted, out paramIds);
        }

        public virtual void ListAllParams(out System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> paramIds)
        {
            System.Collections.Generic.IList<ElementId> convertedparamIds = null;
            m_managedInstance.ListAllParams(out convertedparamIds);
            Toolbox.Convert.API2Proxy(convertedparamIds, out paramIds);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsParameterValid(Autodesk.Revit.Proxy.DB.ElementIdProxy paramId)
        {
            ElementId convertedParamId = null;
            Toolbox.Convert.Proxy2API(paramId, out convertedParamId);
            return m_managedInstance.IsParameterValid(convertedParamId);
        }

        public virtual Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy GetObjectType()
        {
            // The element's value is returned without conversion, so ISteelElement.GetObjectType
            // must yield a value the compiler accepts as GeomObjectTypeProxy.
            return m_managedInstance.GetObjectType();
        }

        public virtual System.Int32 GetSubelementKey()
        {
            // The int key and, below, the connection type Guid pass straight through with no
            // conversion.
            return m_managedInstance.GetSubelementKey();
        }

        public virtual void GetDeletionChildrenIds(out System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> idsToDelete)
        {
            System.Collections.Generic.IList<ElementId> converted = null;
            m_managedInstance.GetDeletionChildrenIds(out converted);
            Toolbox.Convert.API2Proxy(converted, out idsToDelete);
        }

        public virtual System.Guid GetConnectionTypeGuid()
        {
            return m_managedInstance.GetConnectionTypeGuid();
        }

        public virtual System.Collections.Generic.IList<System.Guid> GetConnectedElementsUids()
        {
            System.Collections.Generic.IList<System.Guid> converted = null;
            // The connected-element Guids are converted with API2Proxy, as in GetModifiers.
            System.Collections.Generic.IList<System.Guid> uids = m_managedInstance.GetConnectedElementsUids();
            Toolbox.Convert.API2Proxy(uids, out converted);
            return converted;
        }

        public virtual void ElementHardChanged()
        {
            m_managedInstance.ElementHardChanged();
        }

        public virtual void GetGripPoints(out System.Collections.Generic.IDictionary<System.Guid, Autodesk.Revit.Proxy.DB.XYZProxy> gripPoints)
        {
            System.Collections.Generic.IDictionary<System.Guid, XYZ> convertedgripPoints = null;
            // Grip points are keyed by Guid; API2Proxy converts the dictionary of XYZ values into
            // the out dictionary of XYZProxy values.
            m_managedInstance.GetGripPoints(out convertedgripPoints);
            Toolbox.Convert.API2Proxy(convertedgripPoints, out gripPoints);
        }

        internal ISteelElement getManagedISteelElement()
        {
            // Returns the held element itself, giving managed code the object behind this proxy
            // interface.
            return m_managedInstance;
        }
    };
}

/*
 * Lets native code drive a managed IModelessUI through the IModelessUIBase proxy interface;
 * SelectionChanged and AccessGranted carry no arguments or results and are forwarded unchanged to
 * the instance given at construction.
 */
namespace Autodesk.Revit.UI
{
    internal class IModelessUIManagedWrapper : Proxy.UI.IModelessUIBase
    {
        // Could be any interface of this class.
        protected IModelessUI m_managedInstance;

        internal IModelessUIManagedWrapper(IModelessUI managedInstance)
        {
            m_managedInstance = managedInstance;
        }

        public virtual void SelectionChanged()
        {
            m_managedInstance.SelectionChanged();
        }

        public virtual void AccessGranted()
        {
            m_managedInstance.AccessGranted();
        }

        internal IModelessUI getManagedIModelessUI()
        {
            return m_managedInstance;
        }
    };
}

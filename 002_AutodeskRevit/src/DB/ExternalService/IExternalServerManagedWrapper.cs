namespace Autodesk.Revit.DB.ExternalService
{
    /// <summary>
    /// Base of the managed wrappers that let native code call an add-in's external server; the
    /// derived wrappers cast the stored server to their own interface.
    /// </summary>
    internal class IExternalServerManagedWrapper
    {
        protected IExternalServer m_managedInstance;

        internal IExternalServerManagedWrapper(IExternalServer managedInstance)
        {
            m_managedInstance = managedInstance;
        }
    }
}

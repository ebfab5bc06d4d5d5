namespace Autodesk.Revit
{
    /// <summary>
    /// Base of the creators that wrap a managed object of one interface for native callers; each
    /// creator registers itself in MapOfManagedWrapperCreators.
    /// </summary>
    internal abstract class InterfaceManagedWrapperCreator
    {
        /// <summary>
        /// A managed wrapper for the object, or null when it does not implement the interface.
        /// </summary>
        public abstract ProxyInterfaceBase createManagedWrapper(object interfaceObject);
    }
}

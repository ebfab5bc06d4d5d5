namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Registers a factory that wraps managed IModelessUI implementations for native callers.
    /// </summary>
    internal class IModelessUIInterfaceWrapperCreator : InterfaceManagedWrapperCreator 
    {
        /// <summary />
        private static IModelessUIInterfaceWrapperCreator s_managedWrapperCreator = null;

        /// <summary>
        ///  Ensures creation of a managed wrapper creator fo the interface.
        /// </summary>
        public static void create()
        {
            // The constructor registers the new creator in the map, so calling this again adds
            // another registration for the same type.
            s_managedWrapperCreator = new IModelessUIInterfaceWrapperCreator();
            
        }

        ///<summary>
        /// Creates a managed wrapper for native object with ++Proxy end.
        ///</summary>
        ///<param name="interfaceObject">Some interface object that is supposed to be an instance of the current interface.</param>
        ///<returns>A managed wrapper for a native object with ++Proxy end, otherwise null.</returns>
        public override ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            // Objects that do not implement IModelessUI produce null rather than an exception.
            IModelessUI managedInstance = (interfaceObject as IModelessUI);
            if (managedInstance != null)
            {
                return new IModelessUIManagedWrapper(managedInstance);
            }
            return null;
        }

        ///<summary>
        /// ManagedWrapperCreator constructor.
        ///</summary>
        private IModelessUIInterfaceWrapperCreator() : base()
        {
            MapOfManagedWrapperCreators.add(typeof(IModelessUI), this);
        }
    };
} 

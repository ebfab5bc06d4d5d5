namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Registers a factory that wraps managed IFramingProfileServer implementations for native
    /// callers.
    /// </summary>
    internal class IFramingProfileServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator 
    {
        /// <summary />
        private static IFramingProfileServerInterfaceWrapperCreator s_managedWrapperCreator = null;

        /// <summary>
        ///  Ensures creation of a managed wrapper creator fo the interface.
        /// </summary>
        public static void create()
        {
            // The constructor registers the new creator in the map, so calling this again adds
            // another registration for the same type.
            s_managedWrapperCreator = new IFramingProfileServerInterfaceWrapperCreator();
            
        }

        ///<summary>
        /// Creates a managed wrapper for native object with ++Proxy end.
        ///</summary>
        ///<param name="interfaceObject">Some interface object that is supposed to be an instance of the current interface.</param>
        ///<returns>A managed wrapper for a native object with ++Proxy end, otherwise null.</returns>
        public override ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            // Objects that do not implement the interface fall through to a null result rather
            // than an exception.
            IFramingProfileServer managedInstance = (interfaceObject as IFramingProfileServer);
            if (managedInstance != null)
            {
                return new IFramingProfileServerManagedWrapper(managedInstance);
            }
            return null;
        }

        ///<summary>
        /// ManagedWrapperCreator constructor.
        ///</summary>
        private IFramingProfileServerInterfaceWrapperCreator() : base()
        {
            // Registration happens inside the constructor, so creating an instance is enough to
            // make the type known to the map.
            MapOfManagedWrapperCreators.add(typeof(IFramingProfileServer), this);
        }
    };
} 

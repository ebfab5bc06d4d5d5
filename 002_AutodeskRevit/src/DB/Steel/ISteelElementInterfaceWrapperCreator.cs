namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Registers a factory that wraps managed ISteelElement implementations for native callers.
    /// </summary>
    internal class ISteelElementInterfaceWrapperCreator : InterfaceManagedWrapperCreator 
    {
        /// <summary />
        private static ISteelElementInterfaceWrapperCreator s_managedWrapperCreator = null;

        /// <summary>
        ///  Ensures creation of a managed wrapper creator fo the interface.
        /// </summary>
        public static void create()
        {
            // The constructor registers the new creator in the map, so calling this again adds
            // another registration for the same type.
            s_managedWrapperCreator = new ISteelElementInterfaceWrapperCreator();
            
        }

        ///<summary>
        /// Creates a managed wrapper for native object with ++Proxy end.
        ///</summary>
        ///<param name="interfaceObject">Some interface object that is supposed to be an instance of the current interface.</param>
        ///<returns>A managed wrapper for a native object with ++Proxy end, otherwise null.</returns>
        public override ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            // Objects that do not implement ISteelElement produce null rather than an exception.
            ISteelElement managedInstance = (interfaceObject as ISteelElement);
            if (managedInstance != null)
            {
                return new ISteelElementManagedWrapper(managedInstance);
            }
            return null;
        }

        ///<summary>
        /// ManagedWrapperCreator constructor.
        ///</summary>
        private ISteelElementInterfaceWrapperCreator() : base()
        {
            MapOfManagedWrapperCreators.add(typeof(ISteelElement), this);
        }
    };
} 

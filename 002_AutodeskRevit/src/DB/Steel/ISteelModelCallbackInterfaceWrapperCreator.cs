/*
 * Provides the factory that wraps an ISteelModelCallback implementation in an
 * ISteelModelCallbackManagedWrapper. create() builds the single instance, and its private
 * constructor adds it to MapOfManagedWrapperCreators under typeof(ISteelModelCallback).
 * createManagedWrapper returns null for any object that does not implement that interface.
 */
namespace Autodesk.Revit.DB.Steel
{
    internal class ISteelModelCallbackInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static ISteelModelCallbackInterfaceWrapperCreator s_managedWrapperCreator;

        public static void create()
        {
            s_managedWrapperCreator = new ISteelModelCallbackInterfaceWrapperCreator();
        }

        public override ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            ISteelModelCallback managedInstance = interfaceObject as ISteelModelCallback;
            if (managedInstance != null)
            {
                return new ISteelModelCallbackManagedWrapper(managedInstance);
            }
            return null;
        }

        private ISteelModelCallbackInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(ISteelModelCallback), this);
        }

        static ISteelModelCallbackInterfaceWrapperCreator()
        {
        }
    }
}

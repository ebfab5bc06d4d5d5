using System;
using System.Collections.Generic;

namespace Autodesk.Revit
{
    /// <summary>
    /// The creator registered for each interface type, looked up by the host and the converters.
    /// </summary>
    internal static class MapOfManagedWrapperCreators
    {
        private static readonly Dictionary<Type, InterfaceManagedWrapperCreator> s_creators = new Dictionary<Type, InterfaceManagedWrapperCreator>();

        internal static void add(Type interfaceType, InterfaceManagedWrapperCreator creator)
        {
            s_creators[interfaceType] = creator;
        }

        /// <summary>
        /// The creator for the interface, or null; the creators are registered before the first
        /// lookup.
        /// </summary>
        internal static InterfaceManagedWrapperCreator get(Type interfaceType)
        {
            ManagedWrapperCreators.Register();
            s_creators.TryGetValue(interfaceType, out InterfaceManagedWrapperCreator creator);
            return creator;
        }
    }
}

using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Autodesk.Revit
{
    /// <summary>
    /// Registers the creator of each interface that the host wraps, once, before
    /// MapOfManagedWrapperCreators' first lookup. SteelModelCallback registers its own creator,
    /// once, when it is first touched here.
    /// </summary>
    internal static class ManagedWrapperCreators
    {
        /// <summary>
        /// Guards against a second registration, which would replace every creator in the map.
        /// </summary>
        private static bool s_registered = false;

        internal static void Register()
        {
            if (!s_registered)
            {
                IModelessUIInterfaceWrapperCreator.create();
                IHoleDefinitionServerInterfaceWrapperCreator.create();
                IModifyConnectionParametersServerInterfaceWrapperCreator.create();
                IFramingProfileServerInterfaceWrapperCreator.create();
                ISteelElementInterfaceWrapperCreator.create();
                SteelModelCallback.RegisterISteelModelCallback();
                s_registered = true;
            }
            return;
        }
    }
}

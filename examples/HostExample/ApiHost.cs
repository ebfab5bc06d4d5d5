/*
 * Acts as the native side for the part-002 wrappers. For each interface type, Run looks up a
 * wrapper creator, has it wrap an add-in object, and calls the wrapper as native code would. One
 * Servers object backs all three server wrappers, and a separate ModelessUI object backs the
 * modeless UI wrapper. The add-in classes only print what they receive, so the console shows which
 * calls reach the add-in and what each one answers.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.UI;

namespace HostExample
{
    /// <summary>
    /// The host's native part for part 002: finds the creator of each interface, wraps an add-in
    /// object with it and calls the wrapper as the native side does.
    /// </summary>
    internal static class ApiHost
    {
        // The add-in's part: servers and a modeless UI that say what they receive.
        private class Servers : IHoleDefinitionServer, IFramingProfileServer, IModifyConnectionParametersServer
        {
            public bool HoleDefinition(HoleDefinitionServiceData data) => Answer("HoleDefinition", data.IsValidObject, true);
            public bool FramingProfileUpdate(FramingProfileServiceData data) => Answer("FramingProfileUpdate", data.IsValidObject, false);
            public bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data) => Answer("ModifyConnectionParameters", data.IsValidObject, true);

            /// <summary>
            /// The answers are fixed per call: HoleDefinition and ModifyConnectionParameters answer
            /// true, and FramingProfileUpdate answers false.
            /// </summary>
            private static bool Answer(string call, bool valid, bool answer)
            {
                Console.WriteLine($"  add-in: {call} received service data (valid: {valid}), answers {answer}");
                return answer;
            }
        }

        private class ModelessUI : IModelessUI
        {
            public void SelectionChanged() => Console.WriteLine("  add-in: SelectionChanged received");
            public void AccessGranted() => Console.WriteLine("  add-in: AccessGranted received");
        }

        /// <summary>
        /// The creator is looked up by the add-in-side interface type, but the result is cast to
        /// the native-side base type T. If the wrapper is not a T, the as cast gives null and the
        /// call that follows in Run throws NullReferenceException.
        /// </summary>
        private static T Wrap<T>(Type interfaceType, object addInObject) where T : class
        {
            return MapOfManagedWrapperCreators.get(interfaceType).createManagedWrapper(addInObject) as T;
        }

        public static int Run()
        {
            var servers = new Servers();
            Console.WriteLine("host: HoleDefinition returned " + Wrap<IHoleDefinitionServerBase>(typeof(IHoleDefinitionServer), servers).HoleDefinition(new HoleDefinitionServiceDataProxy()));
            Console.WriteLine("host: FramingProfileUpdate returned " + Wrap<IFramingProfileServerBase>(typeof(IFramingProfileServer), servers).FramingProfileUpdate(new FramingProfileServiceDataProxy()));
            Console.WriteLine("host: ModifyConnectionParameters returned " + Wrap<IModifyConnectionParametersServerBase>(typeof(IModifyConnectionParametersServer), servers).ModifyConnectionParameters(new ModifyConnectionParametersServiceDataProxy()));

            // SelectionChanged is called before AccessGranted, so the add-in's two lines print in
            // that order.
            var modelessUI = Wrap<IModelessUIBase>(typeof(IModelessUI), new ModelessUI());
            Console.WriteLine("host: calls SelectionChanged and AccessGranted");
            modelessUI.SelectionChanged();
            modelessUI.AccessGranted();
            // Main returns this value as the exit code, so api mode ends with 0 unless one of the
            // calls above throws.
            return 0;
        }
    }
}

/*
 * Checks that the wrapper registry, looked up by add-in interface type, hands back a creator whose
 * wrapper implements the matching proxy-side interface and yields null for objects lacking that
 * interface. One fake add-in implements every server interface, so each test wraps it, calls
 * through the wrapper and inspects what the fake recorded. Modeless UI is tested in both
 * directions, ending with a check that disposing the proxy releases the native wrapper beneath it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.UI;
using Xunit;

namespace RevitEstimate.Tests
{
    public class WrapperRegistryTests
    {
        // The add-in's part: records what reaches it and answers as told.
        private class AddIn : IHoleDefinitionServer, IFramingProfileServer, IModifyConnectionParametersServer, IModelessUI, IModelessUIBase
        {
            /// <summary>
            /// Answer is returned by every server method, and Received keeps only the latest
            /// service data, so each assertion must follow its own call.
            /// </summary>
            public bool Answer;
            public object Received;
            public List<string> Calls = new List<string>();

            public bool HoleDefinition(HoleDefinitionServiceData data) { Received = data; return Answer; }
            public bool FramingProfileUpdate(FramingProfileServiceData data) { Received = data; return Answer; }
            public bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data) { Received = data; return Answer; }
            public void SelectionChanged() => Calls.Add("SelectionChanged");
            public void AccessGranted() => Calls.Add("AccessGranted");
        }

        /// <summary>
        /// Fetches the creator registered for the interface type and asks it to wrap the object;
        /// callers cast the result to the proxy-side interface.
        /// </summary>
        private static ProxyInterfaceBase Wrap(Type interfaceType, object addInObject) => MapOfManagedWrapperCreators.get(interfaceType).createManagedWrapper(addInObject);

        [Theory]
        [InlineData(typeof(IHoleDefinitionServer), typeof(IHoleDefinitionServerBase))]
        [InlineData(typeof(IFramingProfileServer), typeof(IFramingProfileServerBase))]
        [InlineData(typeof(IModifyConnectionParametersServer), typeof(IModifyConnectionParametersServerBase))]
        [InlineData(typeof(IModelessUI), typeof(IModelessUIBase))]
        public void Creator_FoundByInterfaceWrapsOnlyObjectsThatImplementIt(Type interfaceType, Type proxyInterface)
        {
            Assert.IsAssignableFrom(proxyInterface, Wrap(interfaceType, new AddIn()));
            // A plain object implementing none of the add-in interfaces must come back as null
            // rather than a wrapper.
            Assert.Null(Wrap(interfaceType, new object()));
        }

        [Fact]
        public void Servers_ReceiveServiceDataOverTheNativeObjectAndAnswerTheHost()
        {
            var addIn = new AddIn { Answer = true };
            var hole = new HoleDefinitionServiceDataProxy();
            Assert.True(((IHoleDefinitionServerBase)Wrap(typeof(IHoleDefinitionServer), addIn)).HoleDefinition(hole));
            // The add-in gets a managed service-data object, and getProxy returning the very
            // instance passed in shows the wrapper built it over the host's proxy.
            Assert.Same(hole, ((HoleDefinitionServiceData)addIn.Received).getProxy());

            // Flipping Answer to false shows the wrapper's result comes from the add-in, not a
            // fixed true.
            addIn.Answer = false;
            var framing = new FramingProfileServiceDataProxy();
            Assert.False(((IFramingProfileServerBase)Wrap(typeof(IFramingProfileServer), addIn)).FramingProfileUpdate(framing));
            Assert.Same(framing, ((FramingProfileServiceData)addIn.Received).getProxy());

            addIn.Answer = true;
            var connection = new ModifyConnectionParametersServiceDataProxy { IsValidObject = false };
            Assert.True(((IModifyConnectionParametersServerBase)Wrap(typeof(IModifyConnectionParametersServer), addIn)).ModifyConnectionParameters(connection));
            // IsValidObject set false on the proxy reads back false through the managed object, so
            // the property reads from the proxy.
            Assert.False(((ModifyConnectionParametersServiceData)addIn.Received).IsValidObject);
        }

        [Fact]
        public void ModelessUI_CallsReachTheOtherSideBothWays()
        {
            var addIn = new AddIn();
            var wrapper = (IModelessUIBase)Wrap(typeof(IModelessUI), addIn);
            wrapper.SelectionChanged();
            wrapper.AccessGranted();
            Assert.Equal(new[] { "SelectionChanged", "AccessGranted" }, addIn.Calls);

            var native = new AddIn();
            // The reverse direction puts the add-in behind a native wrapper; calling in the
            // opposite order from above shows the order is kept.
            var nativeWrapper = new IModelessUINativeWrapper(native);
            var proxy = new IModelessUIProxy(nativeWrapper);
            proxy.AccessGranted();
            proxy.SelectionChanged();
            Assert.Equal(new[] { "AccessGranted", "SelectionChanged" }, native.Calls);
            // Disposing the proxy must mark the native wrapper it holds as released.
            proxy.Dispose();
            Assert.True(nativeWrapper.IsReleased);
        }
    }
}

/*
 * Runs one theory over five steel service data classes. Each is listed with a factory for its
 * native object, a constructor of the managed class over an object, and a reader of its
 * IsValidObject. The test checks that validity is read from the native object, that Dispose
 * releases it, and what happens when the class is built over an object of another type.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;
using Xunit;
using Entry = System.Tuple<System.Func<Autodesk.Revit.Proxy.NativeObject>, System.Func<object, System.IDisposable>, System.Func<System.IDisposable, bool>>;

namespace RevitEstimate.Tests
{
    public class ServiceDataTests
    {
        // Each class: its native object, the class over an object, and its IsValidObject.
        private static readonly Dictionary<string, Entry> Classes = new Dictionary<string, Entry>
        {
            ["AsyncWarnings"] = new Entry(() => new AsyncWarningsProxy(), p => new AsyncWarnings(p), d => ((AsyncWarnings)d).IsValidObject),
            ["SteelElementGeometryData"] = new Entry(() => new SteelElementGeometryDataProxy(), p => new SteelElementGeometryData(p), d => ((SteelElementGeometryData)d).IsValidObject),
            ["FramingProfileServiceData"] = new Entry(() => new FramingProfileServiceDataProxy(), p => new FramingProfileServiceData(p), d => ((FramingProfileServiceData)d).IsValidObject),
            ["HoleDefinitionServiceData"] = new Entry(() => new HoleDefinitionServiceDataProxy(), p => new HoleDefinitionServiceData(p), d => ((HoleDefinitionServiceData)d).IsValidObject),
            ["ModifyConnectionParametersServiceData"] = new Entry(() => new ModifyConnectionParametersServiceDataProxy(), p => new ModifyConnectionParametersServiceData(p), d => ((ModifyConnectionParametersServiceData)d).IsValidObject)
        };

        public static IEnumerable<object[]> ClassNames()
        {
            // Each class name becomes one theory case, so a class added to Classes is tested
            // without further code.
            foreach (var name in Classes.Keys) yield return new object[] { name };
        }

        [Theory]
        [MemberData(nameof(ClassNames))]
        public void DataClass_ReadsValidityFromItsNativeObjectAndReleasesItOnDispose(string name)
        {
            // The three functions are taken by position from the tuple.
            var (makeNative, wrap, isValid) = (Classes[name].Item1, Classes[name].Item2, Classes[name].Item3);
            NativeObject native = makeNative();
            IDisposable data = wrap(native);

            Assert.True(isValid(data));
            // Clearing the flag on the native object after wrapping shows the class reads it on
            // each call rather than keeping its own value.
            native.IsValidObject = false;
            Assert.False(isValid(data));
            data.Dispose();
            // Disposing the managed class marks its native object released.
            Assert.True(native.IsReleased);

            // Over an object of another type nothing is held: IsValidObject throws, Dispose does nothing.
            IDisposable overOther = wrap(new object());
            Assert.Throws<NullReferenceException>(() => isValid(overOther));
            overOther.Dispose();
        }
    }
}

// Stand-in for the host application's native side (the host is not on these machines): the
// native objects that the managed API classes wrap.
using System;

namespace Autodesk.Revit.Proxy
{
    /// <summary>
    /// A native object: valid until the host says otherwise, and released by Dispose.
    /// </summary>
    public class NativeObject : IDisposable
    {
        public bool IsValidObject { get; set; } = true;
        public bool IsReleased { get; private set; }

        public void Dispose()
        {
            IsReleased = true;
        }
    }
}

namespace Autodesk.Revit.Proxy.DB.Steel
{
    public class AsyncWarningsProxy : NativeObject
    {
    }

    public class FramingProfileServiceDataProxy : NativeObject
    {
    }

    public class SteelElementGeometryDataProxy : NativeObject
    {
    }
}

namespace Autodesk.Revit.Proxy.DB.Structure
{
    public class HoleDefinitionServiceDataProxy : NativeObject
    {
    }

    public class ModifyConnectionParametersServiceDataProxy : NativeObject
    {
    }
}

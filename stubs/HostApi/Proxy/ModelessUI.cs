// Stand-in for the host application's native side (the host is not on these machines): the
// proxy-level modeless UI interface and the host's object behind a managed IModelessUIProxy.
namespace Autodesk.Revit
{
    /// <summary>
    /// The base of every proxy-level interface; a managed wrapper creator returns one.
    /// </summary>
    public interface ProxyInterfaceBase
    {
    }
}

namespace Autodesk.Revit.Proxy.UI
{
    public interface IModelessUIBase : ProxyInterfaceBase
    {
        void SelectionChanged();
        void AccessGranted();
    }

    /// <summary>
    /// Forwards each call to the native implementation it was made for.
    /// </summary>
    public class IModelessUINativeWrapper : NativeObject, IModelessUIBase
    {
        private readonly IModelessUIBase m_native;

        public IModelessUINativeWrapper(IModelessUIBase native)
        {
            m_native = native;
        }

        public void SelectionChanged() => m_native.SelectionChanged();

        public void AccessGranted() => m_native.AccessGranted();
    }
}

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The IModelessUI members of the proxy, each forwarded to the native wrapper.
    /// </summary>
    internal partial class IModelessUIProxy
    {
        public void SelectionChanged()
        {
            m_proxy.SelectionChanged();
        }

        public void AccessGranted()
        {
            m_proxy.AccessGranted();
        }
    }
}

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// An add-in's modeless user interface, told when the selection changes and when it may
    /// access the document.
    /// </summary>
    public interface IModelessUI
    {
        void SelectionChanged();
        void AccessGranted();
    }
}

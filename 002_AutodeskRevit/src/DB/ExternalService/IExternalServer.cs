namespace Autodesk.Revit.DB.ExternalService
{
    /// <summary>
    /// The add-in-facing base of every external server that the host calls through a managed
    /// wrapper.
    /// </summary>
    public interface IExternalServer
    {
    }
}

using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// An add-in's server that updates framing profiles; its answer goes back to the host.
    /// </summary>
    public interface IFramingProfileServer : IExternalServer
    {
        bool FramingProfileUpdate(FramingProfileServiceData data);
    }
}

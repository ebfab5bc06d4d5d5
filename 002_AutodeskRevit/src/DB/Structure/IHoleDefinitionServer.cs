using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// An add-in's server that defines holes; its answer goes back to the host.
    /// </summary>
    public interface IHoleDefinitionServer : IExternalServer
    {
        bool HoleDefinition(HoleDefinitionServiceData data);
    }
}

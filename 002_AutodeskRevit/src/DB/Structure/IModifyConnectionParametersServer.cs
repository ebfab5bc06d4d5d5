using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// An add-in's server that modifies connection parameters; its answer goes back to the host.
    /// </summary>
    public interface IModifyConnectionParametersServer : IExternalServer
    {
        bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data);
    }
}

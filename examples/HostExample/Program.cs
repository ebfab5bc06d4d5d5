using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitEstimate.Commands;

namespace HostExample
{
    /// <summary>
    /// Does what the host does: opens a model and runs the add-in command named on the command
    /// line (civil, plumbing or electrical), or, with "api", calls part 002's wrappers.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "civil";
            if (mode == "api") return ApiHost.Run();
            IExternalCommand command;
            switch (mode)
            {
                case "civil": command = new CivilEstimateCommand(); break;
                case "plumbing": command = new PlumbingEstimateCommand(); break;
                case "electrical": command = new ElectricalEstimateCommand(); break;
                default:
                    Console.Error.WriteLine("usage: HostExample.exe civil|plumbing|electrical|api");
                    return 2;
            }

            Document doc = SampleModel.Build();
            var commandData = new ExternalCommandData(new UIApplication(new UIDocument(doc)));
            string message = "";
            Console.WriteLine("Running " + command.GetType().FullName + " over the sample model.");
            try
            {
                Result result = command.Execute(commandData, ref message, new ElementSet());
                Console.WriteLine("Result: " + result);
                return result == Result.Failed ? 1 : 0;
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                // The windows and the save dialog are WPF, which these machines lack.
                Console.WriteLine("Stopped where the command opens its first WPF window or dialog: " + ex.Message);
                return 0;
            }
        }
    }
}

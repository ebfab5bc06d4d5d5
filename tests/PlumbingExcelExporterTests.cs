/*
 * Writes the sample rooms to a temporary workbook through
 * PlumbingExcelExporter.GenerateIntPlumExcel. It then reads the "INT. PLUM." sheet back with
 * EPPlus and checks summed quantities in column 5, a serial number in column 2 and a sub head
 * title in column 3.
 */
using System.IO;
using OfficeOpenXml;
using RevitEstimate.PlumbingModule;
using Xunit;

namespace RevitEstimate.Tests
{
    public class PlumbingExcelExporterTests
    {
        [Fact]
        public void GenerateIntPlumExcel_WritesTheSummedFixtureQuantities()
        {
            // A random name under the temp folder is used, and the finally block deletes the file
            // even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            try
            {
                PlumbingExcelExporter.GenerateIntPlumExcel(path, PlumbingDsrCalculatorTests.SampleRooms(), 9.0);

                using (var package = new ExcelPackage(new FileInfo(path)))
                {
                    var ws = package.Workbook.Worksheets["INT. PLUM."];
                    // Item n of the first head sits on row 7 + n, the water supply items from row 41.
                    Assert.Equal(3, ws.Cells[10, 2].GetValue<int>());
                    Assert.Equal(2.0, ws.Cells[10, 5].GetValue<double>());
                    Assert.Equal(3.0, ws.Cells[25, 5].GetValue<double>());
                    Assert.Equal(10.0, ws.Cells[32, 5].GetValue<double>());
                    Assert.Equal(7.8, ws.Cells[41, 5].GetValue<double>(), 6);
                    Assert.Equal(6.0, ws.Cells[59, 5].GetValue<double>());
                    Assert.Equal("SUB HEAD-IV-RAIN WATER & STORMWATER DRAINAGE", ws.Cells[69, 3].GetValue<string>());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

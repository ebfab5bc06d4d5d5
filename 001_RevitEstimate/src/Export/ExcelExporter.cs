/*
 * Writes estimate rows to a CSV file chosen by the user. ExportToExcel asks for a path, builds the
 * text in memory under a fixed ten-column header, passes every field through EscapeCsv and writes
 * it in one call, returning true only when a file was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using RevitEstimate.Models;

namespace RevitEstimate.Export
{
    public static class ExcelExporter
    {
        public static bool ExportToExcel(List<EstimateRowModel> rows)
        {
            try
            {
                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    Title = "Export Estimate Report to Excel (CSV)",
                    Filter = "CSV File (*.csv)|*.csv|All Files (*.*)|*.*",
                    FileName = "Estimate_Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                };

                // ShowDialog returns a nullable bool, so cancel and null both skip the export and
                // lead to return false.
                if (saveDialog.ShowDialog() == true)
                {
                    string filePath = saveDialog.FileName;
                    StringBuilder sb = new StringBuilder();

                    // Write CSV Header
                    sb.AppendLine("S.No,Item of Work,Nos of Flats,Nos of Instance,Length,Width,Height/Depth,Qty,Unit,Remarks / Logic");

                    // Write Rows
                    foreach (var row in rows)
                    {
                        // All model fields are strings, so numeric columns get the same escaping,
                        // and a null field becomes an empty cell.
                        string sNo = EscapeCsv(row.SNo);
                        string item = EscapeCsv(row.ItemOfWork);
                        string flats = EscapeCsv(row.NosOfFlats);
                        string insts = EscapeCsv(row.NosOfInstance);
                        string len = EscapeCsv(row.Length);
                        string wid = EscapeCsv(row.Width);
                        string high = EscapeCsv(row.HeightDepth);
                        string qty = EscapeCsv(row.Qty);
                        string unit = EscapeCsv(row.Unit);
                        string rem = EscapeCsv(row.Remarks);

                        sb.AppendLine($"{sNo},{item},{flats},{insts},{len},{wid},{high},{qty},{unit},{rem}");
                    }

                    // Encoding.UTF8 puts a byte order mark before the text, and any existing file
                    // at the path is replaced.
                    File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, including a null row list, is shown to the user and reaches the
                // caller only as false.
                System.Windows.MessageBox.Show("Error exporting file: " + ex.Message, "Export Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
        }

        private static string EscapeCsv(string input)
        {
            if (string.IsNullOrEmpty(input)) return "";
            // A field with a comma, quote or line feed is quoted, with inner quotes doubled, so it
            // stays in one column: a,"b" becomes "a,""b""".
            if (input.Contains(",") || input.Contains("\"") || input.Contains("\n"))
            {
                return "\"" + input.Replace("\"", "\"\"") + "\"";
            }
            return input;
        }
    }
}

/*
 * Shows priced plumbing estimate lines in a grid and exports them on request. The export handler
 * writes either an HTML table with Office namespaces, saved under .xls, or a CSV file. It then
 * reports success and tries to open the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using Microsoft.Win32;

namespace RevitEstimate.PlumbingModule
{
    public partial class PlumbingReportWindow : Window
    {
        private List<DsrEstimateItem> _reportItems;

        public PlumbingReportWindow(List<DsrEstimateItem> reportItems)
        {
            InitializeComponent();
            _reportItems = reportItems;
            // The grid and the exporter share the same list reference held in _reportItems.
            GridReportPreview.ItemsSource = _reportItems;
        }

        private void BtnExportCSV_Click(object sender, RoutedEventArgs e)
        {
            // With no items the button does nothing, and the dialog is not even opened.
            if (_reportItems == null || _reportItems.Count == 0) return;

            // The .xls filter comes first and the default name ends in .xls, so the HTML branch is
            // the default.
            SaveFileDialog dlg = new SaveFileDialog
            {
                Filter = "Excel Workbook (*.xls)|*.xls|CSV File (*.csv)|*.csv",
                FileName = "INT_PLUM_DSR_Estimate.xls"
            };

            if (dlg.ShowDialog() == true)
            {
                // A file that is still open in another program cannot be written; that is
                // reported and nothing is opened.
                try
                {
                    // EndsWith here is case-sensitive, so a name ending in .XLS is written as CSV.
                    if (dlg.FileName.EndsWith(".xls"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("<html xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns=\"http://www.w3.org/TR/REC-html40\">");
                        // The head declares UTF-8 so that the ₹ in the header row matches the
                        // bytes written by Encoding.UTF8 below.
                        sb.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"><style>");
                        sb.AppendLine("table { border-collapse: collapse; width: 100%; font-family: Calibri, sans-serif; } th { background-color: #007ACC; color: white; border: 1px solid #000000; padding: 8px; } td { border: 1px solid #cccccc; padding: 6px; }");
                        sb.AppendLine("</style></head><body>");
                        sb.AppendLine("<h2>Internal Plumbing DSR Estimation</h2><table>");
                        sb.AppendLine("<tr><th>Group</th><th>Sr.No</th><th>DSR Code</th><th>Description</th><th>Remark</th><th>Unit</th><th>Qty</th><th>Rate(₹)</th><th>Amount(₹)</th></tr>");

                        foreach (var item in _reportItems)
                        {
                            // Text is HTML-encoded; N2 formats numbers with the current culture's
                            // separators.
                            sb.AppendLine($"<tr><td>{item.CategoryGroup}</td><td align=\"center\">{item.SrNo}</td><td align=\"center\">{item.DsrCode}</td><td>{WebUtility.HtmlEncode(item.Description)}</td><td style=\"color:#555;font-style:italic;\">{WebUtility.HtmlEncode(item.Remark)}</td><td align=\"center\">{item.Unit}</td><td align=\"right\">{item.Qty:N2}</td><td align=\"right\">{item.Rate:N2}</td><td align=\"right\"><b>{item.Amount:N2}</b></td></tr>");
                        }
                        sb.AppendLine("</table></body></html>");
                        File.WriteAllText(dlg.FileName, sb.ToString(), Encoding.UTF8);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("Group,Sr.No,DSR Code,Description,Remark,Unit,Qty,Rate,Amount");
                        foreach (var item in _reportItems)
                        {
                            // Description and Remark are always quoted, with inner quotes doubled,
                            // so commas and quotes inside them stay in one field. A null Remark
                            // becomes an empty quoted field, because concatenating null yields
                            // empty text.
                            string cleanDesc = "\"" + item.Description.Replace("\"", "\"\"") + "\"";
                            string cleanRemark = "\"" + item.Remark?.Replace("\"", "\"\"") + "\"";
                            // Qty, Rate and Amount use the invariant format, so a comma decimal
                            // separator cannot split those columns.
                            sb.AppendLine(FormattableString.Invariant($"\"{item.CategoryGroup}\",{item.SrNo},{item.DsrCode},{cleanDesc},{cleanRemark},{item.Unit},{item.Qty},{item.Rate},{item.Amount}"));
                        }
                        File.WriteAllText(dlg.FileName, sb.ToString(), Encoding.UTF8);
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is handled here; the early return skips both the success
                    // message and the attempt to open the file.
                    MessageBox.Show("Error exporting file: " + ex.Message, "Export Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The success message is shown before the file is opened, so it appears even if
                // opening the file fails.
                MessageBox.Show("Exported successfully!", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                // Opens the saved file with whatever program the system associates with its
                // extension; where none is, the file stays saved and nothing is opened.
                try { Process.Start(dlg.FileName); } catch { }
            }
        }
    }
}

/*
 * Shows a generated BOQ list in a grid and totals every item's Amount (Qty × Rate) into one rupee
 * figure with two decimals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RevitEstimate.ElectricalModule
{
    public partial class ElectricalResultWindow : Window
    {
        public ElectricalResultWindow(List<ElectricalDsrItem> estimateData)
        {
            InitializeComponent();
            GridBoq.ItemsSource = estimateData;

            double grandTotal = estimateData.Sum(x => x.Amount);
            TxtTotalAmount.Text = $"Total Estimated Amount: ₹ {grandTotal:N2}";
        }
    }
}

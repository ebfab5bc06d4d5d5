/*
 * Builds one row per window instance for knob-and-handle lock sets, at one set per partition, and
 * sums the counts into totalQty. GetPartitionCount reads each window's partition count from its
 * parameters, defaulting to 1. When the input has no windows, the result is a single zero-quantity
 * placeholder row.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item43Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item43Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // Windows are the family instances whose category id equals the Windows built-in
            // category. A null category is checked first, so reading its id cannot fail.
            var windows = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows).Cast<FamilyInstance>().ToList();

            foreach (var win in windows)
            {
                int partitions = GetPartitionCount(win);
                double qty = partitions * 1.0; // 1 locking per partition
                totalQty += qty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Knob and Handle (Lock) for Window: {win.Name} [ID: {win.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = qty.ToString(),
                    Length = "-", Width = "-", HeightDepth = "-",
                    Qty = qty.ToString("F2"),
                    Unit = "Nos",
                    Remarks = $"Based on {partitions} partition(s) (1 locking set per partition)."
                });
            }

            // With no windows the list still gets one zero-quantity row, and totalQty remains 0.
            if (rows.Count == 0)
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows found]", Qty = "0.00", Unit = "Nos" });

            return rows;
        }

        private int GetPartitionCount(FamilyInstance win)
        {
            // The first positive integer in this name order is returned. A parameter found on the
            // instance shadows the same name on the type, even when its value is 0. Example:
            // instance Panes = 0 with type Panes = 4 moves on to Lights and never uses the type's
            // 4.
            string[] paramNames = { "Panes", "Lights", "Sashes", "Panels", "Number of Panes", "No. of Panes", "Partitions" };
            foreach (var n in paramNames)
            {
                var p = win.LookupParameter(n) ?? (win.Symbol != null ? win.Symbol.LookupParameter(n) : null);
                if (p != null && p.HasValue)
                {
                    int val = p.AsInteger();
                    if (val > 0) return val;
                }
            }
            return 1; // Default 1 partition
        }
    }
}

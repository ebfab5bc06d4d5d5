/*
 * Builds one estimate row per window instance and counts one handle per partition. A single
 * placeholder row is added when no windows are found. Calculate filters the input down to window
 * family instances and asks GetPartitionCount for each one's count. It adds the counts into
 * totalQty as it appends the rows.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item42Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item42Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // An element passes only if it is a family instance whose category id matches the
            // Windows built-in category. Elements with a null category are rejected before their
            // id is read.
            var windows = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows).Cast<FamilyInstance>().ToList();

            foreach (var win in windows)
            {
                int partitions = GetPartitionCount(win);
                double qty = partitions * 1.0; // 1 handle per partition
                totalQty += qty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Window Handles for Window: {win.Name} [ID: {win.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = qty.ToString(),
                    Length = "-", Width = "-", HeightDepth = "-",
                    Qty = qty.ToString("F2"),
                    Unit = "Nos",
                    Remarks = $"Based on {partitions} partition(s) (1 handle per partition)."
                });
            }

            // The placeholder keeps the returned list non-empty while totalQty stays 0.
            if (rows.Count == 0)
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows found]", Qty = "0.00", Unit = "Nos" });

            return rows;
        }

        private int GetPartitionCount(FamilyInstance win)
        {
            // Names are tried in this order and the first positive integer wins. An instance
            // parameter hides the type parameter of the same name even when its value is 0.
            // Example: instance Panes = 0, type Panes = 3 and type Lights = 2 returns 2, because
            // the type's Panes is never read.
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

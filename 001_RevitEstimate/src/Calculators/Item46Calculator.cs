/*
 * Estimates one window grill area per window instance as width times height in square metres. The
 * areas are summed into totalQty. A placeholder row is added when the input has no windows.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item46Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item46Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var windows = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows).Cast<FamilyInstance>().ToList();

            foreach (var win in windows)
            {
                // Each dimension is read from the instance first. The type is consulted only when
                // the instance has no parameter of that name.
                var p1 = win.LookupParameter("Width") ?? (win.Symbol != null ? win.Symbol.LookupParameter("Width") : null);
                var p2 = win.LookupParameter("Height") ?? (win.Symbol != null ? win.Symbol.LookupParameter("Height") : null);
                
                // Lengths come from Revit in internal feet and are converted to metres. A missing
                // or empty parameter falls back to 1.0 m wide and 1.2 m high, giving 1.20 sqm.
                // Example: 0.9 m by 1.5 m gives a qty of 1.35.
                double wm = (p1 != null && p1.HasValue) ? UnitUtils.ConvertFromInternalUnits(p1.AsDouble(), UnitTypeId.Meters) : 1.0;
                double hm = (p2 != null && p2.HasValue) ? UnitUtils.ConvertFromInternalUnits(p2.AsDouble(), UnitTypeId.Meters) : 1.2;
                
                double qty = wm * hm;
                totalQty += qty;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> M.S. Grill for Window: {win.Name} [ID: {win.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = wm.ToString("F2"), Width = "", HeightDepth = hm.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Window grill area ({wm:F2}m x {hm:F2}m)."
                });
            }

            // The placeholder row keeps the list non-empty while totalQty stays 0.
            if (rows.Count == 0)
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows found for Grills]", Qty = "0.00", Unit = "Sqm" });

            return rows;
        }
    }
}

/*
 * Reports synthetic enamel paint on steel grills as one row. Its quantity is the total area that
 * Item46Calculator returns for the same elements and levels.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item57Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item57Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var result = new List<EstimateRowModel>();

            // Item 57 area is exactly matching Item 46 (M.S. Grills area * 1.5)
            double metalSheetArea = 0;
            // The out total from Item46Calculator becomes this item's totalQty and this row's
            // length and quantity, so both items always report the same area.
            var item46Calc = new Item46Calculator(_levels);
            var item46Rows = item46Calc.Calculate(collector, out metalSheetArea);

            totalQty = metalSheetArea;

            // Exactly one row is returned, even when the area is 0.
            result.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = "   -> Synthetic Enamel Paint on steel grills (Picked from Item 46 total area)",
                NosOfFlats = "1",
                NosOfInstance = "1",
                Length = metalSheetArea.ToString("F2"),
                Width = "",
                HeightDepth = "",
                Qty = metalSheetArea.ToString("F2"),
                Unit = "Sqm",
                Remarks = $"Synthetic enamel paint area directly matched with Item 46 M.S. Grills area ({metalSheetArea:F2} Sqm)."
            });

            return result;
        }
    }
}

/*
 * Returns a single fixed coping row with quantity 0.00 and sets totalQty to 0, reading neither the
 * given elements nor the project levels.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item56Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item56Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var result = new List<EstimateRowModel>();

            // The quantity stays zero whatever the model holds, and the remark points to the
            // drawing or parapet length for the real value.
            result.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = "   -> CC Coping over parapet wall with drip course",
                NosOfFlats = "-",
                NosOfInstance = "-",
                Length = "-",
                Width = "-",
                HeightDepth = "-",
                Qty = "0.00",
                Unit = "Sqm",
                Remarks = "As per drawing / parapet length."
            });

            return result;
        }
    }
}

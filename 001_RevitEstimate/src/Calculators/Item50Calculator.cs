/*
 * Returns one fixed, zero-quantity row in square metres for centering on other structural
 * components, with no model measurement.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item50Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item50Calculator(ProjectLevels levels = null)
            => _levels = levels ?? new ProjectLevels();

        /// <summary>
        /// The collector and _levels are ignored; totalQty is always 0 and the result always holds
        /// exactly one row.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            rows.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = "   -> Centering and shuttering for other structural components",
                NosOfFlats = "-",
                NosOfInstance = "-",
                Length = "-",
                Width = "-",
                HeightDepth = "-",
                Qty = "0.00",
                Unit = "Sqm",
                Remarks = "As per drawing / structural details."
            });

            return rows;
        }
    }
}

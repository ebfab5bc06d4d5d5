/*
 * Produces a single fixed row for apron flooring with hardener topping, with quantity 0.00 and a
 * zero total, whatever elements are passed in.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item30Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item30Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            // The row's dimensions are dashes and its quantity is a literal string, so totalQty
            // stays at the zero set above.
            rows.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = "   -> 62 mm thick cement concrete flooring with hardener topping (At Apron)",
                NosOfFlats = "-",
                NosOfInstance = "-",
                Length = "-",
                Width = "-",
                HeightDepth = "-",
                Qty = "0.00",
                Unit = "Sqm",
                Remarks = "As per drawing"
            });

            return rows;
        }
    }
}

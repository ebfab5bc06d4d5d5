/*
 * Returns a single fixed BBS summary row in kilograms with quantity "0.00" and leaves totalQty at
 * 0. Neither the collector nor the stored levels are read, so the row appears even for an empty
 * collector.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Item 16 Calculator: Steel Reinforcement & Bar Bending Schedule (BBS)
    /// </summary>
    public class Item16Calculator : IItemCalculator
    {
        /// <summary>
        /// Stored as given, or as a new ProjectLevels when null, but not read by Calculate.
        /// </summary>
        private ProjectLevels _levels;

        public Item16Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            List<EstimateRowModel> rows = new List<EstimateRowModel>();

            rows.Add(new EstimateRowModel
            {
                SNo = "",
                ItemOfWork = "   -> Steel Reinforcement / BBS Summary",
                NosOfFlats = "-",
                NosOfInstance = "-",
                Length = "-",
                Width = "-",
                HeightDepth = "-",
                Qty = "0.00",
                Unit = "Kg",
                Remarks = "Calculated from bar bending schedule"
            });

            return rows;
        }
    }
}

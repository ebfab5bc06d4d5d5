/*
 * Estimate items turn an element list into rows and a total quantity.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate
{
    public interface IItemCalculator
    {
        List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty);
    }
}

/*
 * Works out the formwork area for column faces between the foundation top and the plinth top, with
 * two rows per structural column: one for the pair of faces of width b and one for the pair of
 * width h. The height comes from ProjectLevels and is shared by all columns. Areas are added
 * unrounded to totalQty, and a placeholder row is returned when no column matches.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Calculator for Item 6: Centering and shuttering (Fixed height upto Plinth level). Unit: sqm.
    /// </summary>
    public class Item06Calculator : IItemCalculator
    {
        private Models.ProjectLevels _levels;

        public Item06Calculator(Models.ProjectLevels levels = null)
        {
            _levels = levels ?? new Models.ProjectLevels();
        }
        public System.Collections.Generic.List<Models.EstimateRowModel> Calculate(System.Collections.Generic.List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new System.Collections.Generic.List<Models.EstimateRowModel>();

            var columns = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(collector, e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns));
            foreach (var c in columns)
            {
                string name = c.Name;
                // Only the named instance or type parameters are read, with 0.3 m and 0.4 m as
                // defaults. Unlike the column volume in Item 4, there is no built-in section
                // parameter step and no zero check, so a parameter holding 0 gives a zero-area
                // row.
                var b = GetParameterValueByName(c, "b") ?? GetParameterValueByName(c, "Width") ?? 0.3;
                var h = GetParameterValueByName(c, "h") ?? GetParameterValueByName(c, "Depth") ?? 0.4;

                double clampedLen = Math.Abs(_levels.TopOfPlinth - _levels.TopOfFoundation);
                // Example: plinth top 0.45 and foundation top -0.9 give 1.35 m. The 1.5 m default
                // applies only when the levels are equal.
                if (clampedLen <= 0) clampedLen = 1.5;

                // Example: 2 × 1.35 × 0.3 = 0.81 sqm.
                double s1 = 2.0 * clampedLen * b; // Row 1: 2 sides * height * b
                totalQty += s1;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Column: {name} [ID: {c.Id}] (Row 1)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = clampedLen.ToString("F2"),
                    Width = b.ToString("F2"),
                    HeightDepth = "",
                    Qty = s1.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Centering & shuttering for column (Height x b)."
                });

                // Example: 2 × 1.35 × 0.4 = 1.08 sqm, so that column totals 1.89 sqm.
                double s2 = 2.0 * clampedLen * h; // Row 2: 2 sides * height * h
                totalQty += s2;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Column: {name} [ID: {c.Id}] (Row 2)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = clampedLen.ToString("F2"),
                    Width = "",
                    HeightDepth = h.ToString("F2"),
                    Qty = s2.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Centering & shuttering for column (Height x h)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No columns found]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No elements."
                });
            }

            return rows;
        }

        private double? GetParameterValueByName(Element elem, string paramName)
        {
            // The type is searched only when the instance has no parameter of this name. An empty
            // parameter returns null, so the caller's default applies.
            var p = elem.LookupParameter(paramName);
            if (p == null)
            {
                var type = elem.Document.GetElement(elem.GetTypeId()) as ElementType;
                if (type != null) p = type.LookupParameter(paramName);
            }
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return null;
        }
    }
}

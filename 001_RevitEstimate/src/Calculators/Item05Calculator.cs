/*
 * Works out the formwork area for the vertical faces of each structural foundation, with two rows
 * per element: one for the two long faces and one for the two short faces. Face height is the gap
 * between the foundation top and bottom levels from ProjectLevels, so all foundations share it.
 * Only when the levels are equal does the element's thickness, or 0.4 m, take its place. Unrounded
 * areas are summed into totalQty, and a placeholder row is returned when no foundation matches.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Calculator for Item 5: Centering and shuttering including strutting (Fixed height upto Foundation Top). Unit: sqm.
    /// </summary>
    public class Item05Calculator : IItemCalculator
    {
        private Models.ProjectLevels _levels;

        public Item05Calculator(Models.ProjectLevels levels = null)
        {
            // Without levels, the default ProjectLevels values decide the face height.
            _levels = levels ?? new Models.ProjectLevels();
        }
        public System.Collections.Generic.List<Models.EstimateRowModel> Calculate(System.Collections.Generic.List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new System.Collections.Generic.List<Models.EstimateRowModel>();

            // Unlike the Item 4 calculator, there is no early return on an empty list, so empty
            // input still yields the placeholder row.
            var foundations = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(collector, e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation));
            foreach (var f in foundations)
            {
                string name = f.Name;
                GetElementDimensions(f, out double l, out double w, out double th);
                double depth = Math.Abs(_levels.TopOfFoundation - _levels.BottomOfFoundation);
                // Because of Math.Abs, the fallback applies only when the two levels are equal.
                if (depth <= 0.0) depth = th > 0 ? th : 0.4;

                // The quantity already covers both opposite faces, which is why the row shows
                // NosOfInstance 2. Example: a 2.0 × 1.5 m footing with depth 0.6 gives 2 × 2.0 ×
                // 0.6 = 2.40 sqm.
                double s1 = 2.0 * l * depth; // Row 1: 2 sides * length * depth
                totalQty += s1;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Foundation: {name} [ID: {f.Id}] (Row 1)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = l.ToString("F2"),
                    Width = "",
                    HeightDepth = depth.ToString("F2"),
                    Qty = s1.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Centering & shuttering for foundation (Length x Height)."
                });

                // Same example: 2 × 1.5 × 0.6 = 1.80 sqm, so the footing totals 4.20 sqm. The top
                // and the underside are not counted.
                double s2 = 2.0 * w * depth; // Row 2: 2 sides * width * depth
                totalQty += s2;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Foundation: {name} [ID: {f.Id}] (Row 2)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = "",
                    Width = w.ToString("F2"),
                    HeightDepth = depth.ToString("F2"),
                    Qty = s2.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Centering & shuttering for foundation (Width x Height)."
                });
            }

            // Rows are added only for foundations, so this is true exactly when none matched.
            if (rows.Count == 0)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No foundations found]",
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

        /// <summary>
        /// The defaults are 1.5 × 1.5 × 0.4 m. Instance parameters are read first, then the type's,
        /// and a parameter that is present but empty overrides the default.
        /// </summary>
        private void GetElementDimensions(Element elem, out double lengthMeters, out double widthMeters, out double thicknessMeters)
        {
            lengthMeters = 1.5;
            widthMeters = 1.5;
            thicknessMeters = 0.4;

            // The type may be null. The null-conditional calls then skip the type lookups, leaving
            // the instance results or the defaults.
            var type = elem.Document.GetElement(elem.GetTypeId());
            var pLength = elem.LookupParameter("Length") ?? elem.LookupParameter("Foundation Length") ?? type?.LookupParameter("Length") ?? type?.LookupParameter("Foundation Length");
            var pWidth = elem.LookupParameter("Width") ?? elem.LookupParameter("Foundation Width") ?? type?.LookupParameter("Width") ?? type?.LookupParameter("Foundation Width");
            var pThick = elem.LookupParameter("Thickness") ?? elem.LookupParameter("Foundation Thickness") ?? elem.LookupParameter("Depth") ?? type?.LookupParameter("Thickness") ?? type?.LookupParameter("Foundation Thickness") ?? type?.LookupParameter("Depth");

            // Each dimension found is converted from internal feet to metres.
            if (pLength != null) lengthMeters = UnitUtils.ConvertFromInternalUnits(pLength.AsDouble(), UnitTypeId.Meters);
            if (pWidth != null) widthMeters = UnitUtils.ConvertFromInternalUnits(pWidth.AsDouble(), UnitTypeId.Meters);
            if (pThick != null) thicknessMeters = UnitUtils.ConvertFromInternalUnits(pThick.AsDouble(), UnitTypeId.Meters);
        }
    }
}

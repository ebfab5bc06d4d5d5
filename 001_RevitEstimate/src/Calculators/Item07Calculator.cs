/*
 * Works out the formwork area for structural framing at plinth level, giving each beam one row for
 * its two sides and one for its soffit. Beams are kept by the same rule as the Item 4 volume pass:
 * a bounding-box midpoint no more than 0.1 m above TopOfPlinth. So both calculators pick the same
 * beams from the same list and levels. Length comes from the cut length with fallbacks, the
 * section from named parameters with fixed defaults, and areas are summed unrounded into totalQty.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Calculator for Item 7: Centering and shuttering (Fixed height from plinth band to plinth beam). Unit: sqm.
    /// </summary>
    public class Item07Calculator : IItemCalculator
    {
        private Models.ProjectLevels _levels;

        public Item07Calculator(Models.ProjectLevels levels = null)
        {
            // Only TopOfPlinth is read from the levels here.
            _levels = levels ?? new Models.ProjectLevels();
        }

        public System.Collections.Generic.List<Models.EstimateRowModel> Calculate(System.Collections.Generic.List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new System.Collections.Generic.List<Models.EstimateRowModel>();

            var beams = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(collector, e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming));
            foreach (var b in beams)
            {
                var elemLvl = GetElementZCoordinate(b);
                // An element without a bounding box reads as Z = 0, so it passes whenever
                // TopOfPlinth is at least -0.1.
                if (elemLvl > _levels.TopOfPlinth + 0.1) continue;

                string name = b.Name;
                var cutL = GetBeamCutLength(b);
                // Width and depth default to 0.3 m and 0.4 m when neither named parameter has a
                // value. Unlike the Item 4 calculator, there is no built-in section fallback here.
                var width = GetParameterValueByName(b, "b") ?? GetParameterValueByName(b, "Width") ?? 0.3;
                var depth = GetParameterValueByName(b, "h") ?? GetParameterValueByName(b, "Depth") ?? 0.4;

                // Catches a zero or negative cut length that was actually read. When nothing is
                // found, GetBeamCutLength already returns 3.0.
                if (cutL <= 0.0) cutL = 3.0;

                // Example: cut length 4.0 m and h 0.45 m give 2 × 4.0 × 0.45 = 3.60 sqm.
                double s1 = 2.0 * cutL * depth; // Row 1: 2 sides * length * depth
                totalQty += s1;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Plinth Beam: {name} [ID: {b.Id}] (Row 1)",
                    NosOfFlats = "1",
                    NosOfInstance = "2",
                    Length = cutL.ToString("F2"),
                    Width = "",
                    HeightDepth = depth.ToString("F2"),
                    Qty = s1.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Plinth beam shuttering sides (Cut Length x h)."
                });

                // Only the soffit is counted, not a top face. Example: 4.0 × 0.23 = 0.92 sqm, so
                // that beam totals 4.52 sqm.
                double s2 = 1.0 * cutL * width; // Row 2: 1 bottom * length * width
                totalQty += s2;
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Formwork for Plinth Beam: {name} [ID: {b.Id}] (Row 2)",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cutL.ToString("F2"),
                    Width = width.ToString("F2"),
                    HeightDepth = "",
                    Qty = s2.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = "Plinth beam bottom shuttering (Cut Length x b)."
                });
            }

            // Also true when every beam was skipped for lying above plinth level.
            if (rows.Count == 0)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No plinth beams found]",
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
        /// Order: cut length parameter, then location curve length, then curve length parameter,
        /// then 3.0 m. Each value read is converted from feet to metres.
        /// </summary>
        private double GetBeamCutLength(Element beam)
        {
            var p = beam.LookupParameter("Cut Length") ?? beam.get_Parameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            if (beam.Location is LocationCurve lc && lc.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(lc.Curve.Length, UnitTypeId.Meters);
            }
            p = beam.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? beam.LookupParameter("Length");
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return 3.0;
        }

        /// <summary>
        /// The type is searched only when the instance lacks the parameter, and an empty parameter
        /// gives null.
        /// </summary>
        private double? GetParameterValueByName(Element elem, string paramName)
        {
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

        private double GetElementZCoordinate(Element elem)
        {
            // Null gives the model bounding box rather than a view-specific one, and the midpoint
            // of its Z range is returned in metres.
            var bbox = elem.get_BoundingBox(null);
            if (bbox != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }
    }
}

/*
 * Estimates the cubic metres of M20 concrete below plinth from a list of Revit elements, using
 * three passes over the same list: structural foundations, structural framing whose midpoint is no
 * more than 0.1 m above plinth level, and structural columns. Each matching element adds one row
 * and adds its unrounded volume to totalQty, while the row shows the figures rounded to two
 * decimals. Vertical sizes for foundations and columns come from the shared ProjectLevels rather
 * than from geometry, so every column gets the same height. Plan sizes come from instance
 * parameters, then type parameters, then fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Calculator for Item 04: RCC M 20 grade in foundation (Above bottom of foundation level to top of foundation level). Unit: Cum.
    /// </summary>
    public class Item04Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights read by every pass. They are compared with element Z values converted to
        /// metres, so they are taken to be in metres.
        /// </summary>
        private Models.ProjectLevels _levels;

        public Item04Calculator(Models.ProjectLevels levels = null)
        {
            // A null argument gives a fresh ProjectLevels, so the level values then come from that
            // class's own defaults.
            _levels = levels ?? new Models.ProjectLevels();
        }
        public System.Collections.Generic.List<Models.EstimateRowModel> Calculate(System.Collections.Generic.List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new System.Collections.Generic.List<Models.EstimateRowModel>();

            // 1. Foundations (Structural Foundations)
            var doc = collector.FirstOrDefault()?.Document;
            // The document comes from the first element and is checked only here. An empty list
            // returns no rows at all, not even the placeholder row added at the end, and totalQty
            // stays 0.
            if (doc == null) return rows;

            var foundations = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation).ToList();
            foreach (var f in foundations)
            {
                string name = f.Name;
                GetElementDimensions(f, out double l, out double w, out double th);
                
                // Foundation depth = Top of Foundation - Bottom of Foundation
                double depth = Math.Abs(_levels.TopOfFoundation - _levels.BottomOfFoundation);
                // Math.Abs makes the order of the two levels irrelevant, so the level-based depth
                // is zero only when both levels are equal. Only then is the element's own
                // thickness used, or 0.4 m if that is not positive. Example: levels -1.5 and -0.9
                // give 0.6 for every foundation, whatever its thickness.
                if (depth <= 0.0) depth = th > 0 ? th : 0.4;

                // Example: a 2.0 × 1.5 m footing with depth 0.6 gives 1.80 cum.
                double qty = l * w * depth;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> RCC in Foundation: {name} [ID: {f.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = l.ToString("F2"),
                    Width = w.ToString("F2"),
                    HeightDepth = depth.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"RCC M20 grade work in foundation with actual dimensions (L={l:F2}m, W={w:F2}m, Depth={depth:F2}m)."
                });
            }

            // 2. Plinth Beams
            var plinthBeams = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming).ToList();
            foreach (var b in plinthBeams)
            {
                var elemLvl = GetElementZCoordinate(b);
                // Beams whose bounding-box midpoint lies more than 0.1 m above TopOfPlinth are
                // left out. An element without a bounding box reads as Z = 0, so it is kept
                // whenever TopOfPlinth is at least -0.1.
                if (elemLvl > _levels.TopOfPlinth + 0.1) continue; // Skip if above plinth level

                string name = b.Name;
                double cutL = GetBeamCutLength(b);
                // The named lookups return null only when the parameter is missing or empty, and
                // in those cases the chain moves on. The built-in section width returns 0 when
                // absent, which the next line turns into 0.3 m. A named parameter holding 0 also
                // ends the chain, and that 0 is then replaced by the default.
                double bW = GetParameterValueByName(b, "b") ?? GetParameterValueByName(b, "Width") ?? GetParamVal(b, BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
                if (bW <= 0) bW = 0.3;
                double bH = GetParameterValueByName(b, "h") ?? GetParameterValueByName(b, "Depth") ?? GetParameterValueByName(b, "Height") ?? GetParamVal(b, BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
                if (bH <= 0) bH = 0.4;
                // GetBeamCutLength already returns 3.0 when it finds nothing, so this line catches
                // a zero or negative length that was actually read.
                if (cutL <= 0) cutL = 3.0;

                // Example: cut length 4.0 m, b 0.23 m and h 0.45 m give 0.414, shown as 0.41 cum.
                double qty = cutL * bW * bH;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> RCC in Plinth Beam: {name} [ID: {b.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cutL.ToString("F2"),
                    Width = bW.ToString("F2"),
                    HeightDepth = bH.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"RCC M20 in plinth beam using cut length ({cutL:F2}m) and beam properties (b={bW:F2}m, h={bH:F2}m)."
                });
            }

            // 3. Columns
            var columns = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns).ToList();
            foreach (var c in columns)
            {
                string name = c.Name;
                double cb = GetParameterValueByName(c, "b") ?? GetParameterValueByName(c, "Width") ?? GetParamVal(c, BuiltInParameter.STRUCTURAL_SECTION_COMMON_WIDTH);
                if (cb <= 0) cb = 0.4;
                double ch = GetParameterValueByName(c, "h") ?? GetParameterValueByName(c, "Depth") ?? GetParameterValueByName(c, "Height") ?? GetParamVal(c, BuiltInParameter.STRUCTURAL_SECTION_COMMON_HEIGHT);
                if (ch <= 0) ch = 0.4;

                // Column height is the span from foundation top to plinth top, so it is the same
                // for every column and ignores the column's modelled length. When the levels are
                // equal, 1.5 m is used. Example: levels 0.45 and -0.9 give 1.35, and a 0.4 × 0.4
                // column then gives 0.216 cum.
                double clampedLen = Math.Abs(_levels.TopOfPlinth - _levels.TopOfFoundation);
                if (clampedLen <= 0) clampedLen = 1.5;

                double qty = cb * ch * clampedLen;
                totalQty += qty;

                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> RCC in Column (Substructure): {name} [ID: {c.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = cb.ToString("F2"),
                    Width = ch.ToString("F2"),
                    HeightDepth = clampedLen.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"RCC M20 in column below plinth (Top of Foundation to Plinth Level height = {clampedLen:F2}m)."
                });
            }

            // Reached when a document is present but no element matched, so the report still gets
            // a row. totalQty stays 0.
            if (rows.Count == 0)
            {
                rows.Add(new Models.EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No matching substructure elements found for Item 4]",
                    NosOfFlats = "-",
                    NosOfInstance = "0",
                    Length = "-",
                    Width = "-",
                    HeightDepth = "-",
                    Qty = "0.00",
                    Unit = "-",
                    Remarks = "No elements detected."
                });
            }

            return rows;
        }

        /// <summary>
        /// Tries the cut length first, then the length of the location curve, then the curve length
        /// parameter, and finally 3.0 m. Each value read is converted from Revit's internal feet to
        /// metres.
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
        /// The element type is checked only when the instance has no parameter of that name. An
        /// instance parameter that exists but has no value returns null without looking at the
        /// type.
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
                // The value is converted as a length, so this lookup suits length parameters only.
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return null;
        }

        private double GetElementZCoordinate(Element elem)
        {
            // Passing null asks for the model bounding box rather than one tied to a view. The
            // midpoint of its Z range is returned in metres, or 0 when there is no box.
            var bbox = elem.get_BoundingBox(null);
            if (bbox != null)
            {
                return UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
            }
            return 0.0;
        }

        /// <summary>
        /// The defaults are 1.5 × 1.5 × 0.4 m. This reads instance parameters, then the type's, and
        /// unlike the named lookup does not check HasValue, so a parameter that is present but
        /// empty replaces the default.
        /// </summary>
        private void GetElementDimensions(Element elem, out double lengthMeters, out double widthMeters, out double thicknessMeters)
        {
            lengthMeters = 1.5;
            widthMeters = 1.5;
            thicknessMeters = 0.4;

            var type = elem.Document.GetElement(elem.GetTypeId());
            var pLength = elem.LookupParameter("Length") ?? elem.LookupParameter("Foundation Length") ?? type?.LookupParameter("Length") ?? type?.LookupParameter("Foundation Length");
            var pWidth = elem.LookupParameter("Width") ?? elem.LookupParameter("Foundation Width") ?? type?.LookupParameter("Width") ?? type?.LookupParameter("Foundation Width");
            var pThick = elem.LookupParameter("Thickness") ?? elem.LookupParameter("Foundation Thickness") ?? elem.LookupParameter("Depth") ?? type?.LookupParameter("Thickness") ?? type?.LookupParameter("Foundation Thickness") ?? type?.LookupParameter("Depth");

            if (pLength != null) lengthMeters = UnitUtils.ConvertFromInternalUnits(pLength.AsDouble(), UnitTypeId.Meters);
            if (pWidth != null) widthMeters = UnitUtils.ConvertFromInternalUnits(pWidth.AsDouble(), UnitTypeId.Meters);
            if (pThick != null) thicknessMeters = UnitUtils.ConvertFromInternalUnits(pThick.AsDouble(), UnitTypeId.Meters);
        }

        private double GetParamVal(Element e, BuiltInParameter param)
        {
            // Returns 0 rather than null, so callers treat a missing value like a non-positive one
            // and apply their own default.
            var p = e.get_Parameter(param);
            if (p != null && p.HasValue) return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            return 0.0;
        }
    }
}

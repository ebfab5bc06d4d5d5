/*
 * Estimates stair concrete in cubic metres. Every element in the Stairs category yields three rows
 * (waist slab, steps and landing slab), whose volumes are summed into totalQty. Riser and tread
 * counts, riser height, tread depth and width are read by parameter name through the two lookup
 * helpers, and any missing or non-positive value falls back to a fixed default. The landing area
 * comes from the stair's bounding box. With no stairs in the input, one placeholder row and a
 * total of 0 are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item54Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item54Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var result = new List<EstimateRowModel>();

            // Elements without a category are dropped before the category id is compared.
            var elements = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Stairs).ToList();

            if (elements.Count == 0)
            {
                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Stairs found]",
                    Qty = "0.00",
                    Unit = "Cum"
                });
                return result;
            }

            foreach (var stair in elements)
            {
                string stairName = stair.Name;
                ElementId stairId = stair.Id;

                int risers = GetParameterInt(stair, "Actual Risers");
                // The helpers return 0 for a missing parameter, so these checks treat absent and
                // non-positive values alike and substitute the defaults.
                if (risers <= 0) risers = 15;

                int treads = GetParameterInt(stair, "Actual Treads");
                if (treads <= 0) treads = 14;

                double riserHMeters = GetParameterDouble(stair, "Actual Riser Height");
                if (riserHMeters <= 0) riserHMeters = 0.15;

                double treadDMeters = GetParameterDouble(stair, "Actual Tread Depth");
                if (treadDMeters <= 0) treadDMeters = 0.25;

                double widthMeters = GetParameterDouble(stair, "Width");
                if (widthMeters <= 0) widthMeters = 1.2;

                // 1. Waist Slab Volume: (Treads × treadDepth) on horizontal run, slant length L = sqrt((treads × treadDepth)² + (risers × riserHeight)²), thickness = 0.15m, Volume = L × width × 0.15
                double horizontalRun = treads * treadDMeters;
                double vertRise = risers * riserHMeters;
                // With all defaults the run is 14 × 0.25 = 3.5 m and the rise is 15 × 0.15 = 2.25
                // m, giving a slant length of about 4.16 m and a waist volume of 4.16 × 1.2 × 0.15
                // ≈ 0.75 cum.
                double slantLength = Math.Sqrt(horizontalRun * horizontalRun + vertRise * vertRise);

                double waistSlabThickMeters = 0.15;
                double waistVolCum = slantLength * widthMeters * waistSlabThickMeters;
                totalQty += waistVolCum;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Waist Slab (Slant Slab 15cm) for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = slantLength.ToString("F2"),
                    Width = widthMeters.ToString("F2"),
                    HeightDepth = waistSlabThickMeters.ToString("F2"),
                    Qty = waistVolCum.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Waist slab volume (Slant L={slantLength:F2}m x W={widthMeters:F2}m x Thk={waistSlabThickMeters}m)."
                });

                // 2. Steps Volume: each tread + its riser forms a triangle: area = 0.5 × treadDepth × riserHeight × width per step. Total for all steps = treads × (0.5 × treadDepth × riserHeight × width)
                double stepsVolCum = treads * (0.5 * riserHMeters * treadDMeters * widthMeters);
                // With defaults each step is 0.5 × 0.15 × 0.25 × 1.2 = 0.0225 cum, so 14 treads
                // give 0.315 cum. The step count follows treads, not risers.
                totalQty += stepsVolCum;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Steps (Treads & Risers block) for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = treads.ToString(),
                    Length = treadDMeters.ToString("F2"),
                    Width = widthMeters.ToString("F2"),
                    HeightDepth = riserHMeters.ToString("F2"),
                    Qty = stepsVolCum.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Steps concrete volume ({treads} nos steps x 0.5 x R x T x W)."
                });

                // 3. Landing Slab Volume: simplified flat slab with floor area 30% of the stair's plan bounding box, 15cm thick.
                double landingArea = GetLandingArea(stair);
                double landingThickness = 0.15;
                // A 4 m by 2.5 m bounding box gives a landing of 3.00 sqm and a volume of 0.45
                // cum. The 1.50 sqm fallback gives 0.225 cum.
                double landingVolCum = landingArea * landingThickness;
                totalQty += landingVolCum;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Landing Slab (15cm thick) for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = landingArea.ToString("F2"),
                    Width = "",
                    HeightDepth = landingThickness.ToString("F2"),
                    Qty = landingVolCum.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Landing slab concrete volume (Area={landingArea:F2} Sqm x Thk={landingThickness}m)."
                });
            }

            return result;
        }

        /// <summary>
        /// Reads a named parameter as an integer. It returns 0 when the stair has no such parameter
        /// or the parameter holds no value, and the caller then replaces that 0 with a default.
        /// </summary>
        private int GetParameterInt(Element elem, string paramName)
        {
            Parameter p = elem.LookupParameter(paramName);
            if (p != null && p.HasValue)
            {
                return p.AsInteger();
            }
            return 0;
        }

        /// <summary>
        /// Reads a named length parameter and converts it from Revit internal units to metres. It
        /// returns 0 when the parameter is absent or has no value.
        /// </summary>
        private double GetParameterDouble(Element elem, string paramName)
        {
            Parameter p = elem.LookupParameter(paramName);
            if (p != null && p.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            return 0;
        }

        /// <summary>
        /// Returns the plan landing area in square metres from the model bounding box, rounded to
        /// two decimals. A null box, a side that is not positive, or any exception while reading
        /// the box returns the fixed 1.50 sqm instead.
        /// </summary>
        private double GetLandingArea(Element stair)
        {
            try
            {
                BoundingBoxXYZ bb = stair.get_BoundingBox(null);
                if (bb != null)
                {
                    double l = UnitUtils.ConvertFromInternalUnits(bb.Max.X - bb.Min.X, UnitTypeId.Meters);
                    double w = UnitUtils.ConvertFromInternalUnits(bb.Max.Y - bb.Min.Y, UnitTypeId.Meters);
                    if (l > 0 && w > 0)
                    {
                        return System.Math.Round(l * w * 0.30, 2);
                    }
                }
            }
            catch { }
            return 1.50;
        }
    }
}

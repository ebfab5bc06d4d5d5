/*
 * Estimates stair formwork in square metres. Each element in the Stairs category gives three rows
 * (waist slab soffit, riser faces and landing soffit), which are summed into totalQty. Stair
 * dimensions are read by parameter name and defaulted the same way as in the stair concrete item,
 * so both items agree on a stair's geometry. With no stairs, one placeholder row and a total of 0
 * are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item55Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item55Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var result = new List<EstimateRowModel>();

            // Only elements whose category is Stairs are kept. Elements with no category are
            // skipped before the id comparison.
            var elements = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Stairs).ToList();

            if (elements.Count == 0)
            {
                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Stairs found]",
                    Qty = "0.00",
                    Unit = "Sqm"
                });
                return result;
            }

            foreach (var stair in elements)
            {
                string stairName = stair.Name;
                ElementId stairId = stair.Id;

                // The helpers return 0 for a missing parameter, so each check below replaces both
                // absent and non-positive values with its default.
                int risers = GetParameterInt(stair, "Actual Risers");
                if (risers <= 0) risers = 15;

                int treads = GetParameterInt(stair, "Actual Treads");
                if (treads <= 0) treads = 14;

                double riserHMeters = GetParameterDouble(stair, "Actual Riser Height");
                if (riserHMeters <= 0) riserHMeters = 0.15;

                double treadDMeters = GetParameterDouble(stair, "Actual Tread Depth");
                if (treadDMeters <= 0) treadDMeters = 0.25;

                double widthMeters = GetParameterDouble(stair, "Width");
                if (widthMeters <= 0) widthMeters = 1.2;

                // 1. Waist Slab Soffit Shuttering Area: Slant Length x Width
                double horizontalRun = treads * treadDMeters;
                double vertRise = risers * riserHMeters;
                double slantLength = Math.Sqrt(horizontalRun * horizontalRun + vertRise * vertRise);

                // With defaults the slant length is about 4.16 m, so the soffit area is 4.16 × 1.2
                // ≈ 4.99 sqm.
                double soffitArea = slantLength * widthMeters;
                totalQty += soffitArea;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Waist Slab Soffit Shuttering for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = slantLength.ToString("F2"),
                    Width = widthMeters.ToString("F2"),
                    HeightDepth = "",
                    Qty = soffitArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Waist slab bottom shuttering (Slant L={slantLength:F2}m x W={widthMeters:F2}m)."
                });

                // 2. Riser Steps Face Shuttering Area: Number of risers x riserHeight x width
                double riserFaceArea = risers * riserHMeters * widthMeters;
                // Riser faces use the riser count, not the tread count: with defaults, 15 × 0.15 ×
                // 1.2 = 2.70 sqm.
                totalQty += riserFaceArea;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Riser Steps Face Shuttering for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = risers.ToString(),
                    Length = widthMeters.ToString("F2"),
                    Width = "",
                    HeightDepth = riserHMeters.ToString("F2"),
                    Qty = riserFaceArea.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Riser face formwork ({risers} risers x Height={riserHMeters}m x Width={widthMeters}m)."
                });

                // 3. Landing Slab Soffit Shuttering Area
                double landingArea = GetLandingArea(stair);
                // The soffit is taken as equal to the landing's plan area. With the 1.50 sqm
                // fallback, a stair with all defaults totals about 4.99 + 2.70 + 1.50 ≈ 9.19 sqm.
                double landingSoffit = landingArea * 1.00;
                totalQty += landingSoffit;

                result.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Landing Soffit Shuttering for Stair: {stairName} [ID: {stairId}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = landingArea.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = landingSoffit.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Landing soffit formwork area ({landingArea:F2} Sqm)."
                });
            }

            return result;
        }

        /// <summary>
        /// Returns the named parameter as an integer, or 0 when it is missing or unset.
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
        /// Returns the named length parameter in metres, converted from Revit internal units, or 0
        /// when it is missing or unset.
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
        /// The landing area is 30% of the bounding box plan area, rounded to two decimals, so a 4 m
        /// by 2.5 m box gives 3.00 sqm. A null box, a side that is not positive, or any exception
        /// while reading the box yields 1.50 sqm.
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

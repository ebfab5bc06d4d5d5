/*
 * Estimates the face area of 230mm walls between two project levels. Calculate filters the list to
 * wall-category Wall elements and keeps those whose GetWallThickness result is within 0.02 m of
 * 0.23. It multiplies each kept wall's GetWallLength by one shared height built from the injected
 * ProjectLevels. Each kept wall gives one Sqm row and adds its area to totalQty. When none
 * qualify, a single placeholder row stands in. Thickness only selects walls and takes no part in
 * the area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item09Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        /// <summary>
        /// Null levels fall back to a new ProjectLevels, so _levels is always set.
        /// </summary>
        public Item09Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            // The list is read only to find the Document. An empty list returns no rows at all,
            // not even the placeholder.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var outerWalls = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == -2000011) // OST_Walls
                .OfType<Wall>()
                .ToList();

            double plinthLevel = _levels.TopOfPlinth;
            double foundationLevel = _levels.BottomOfFoundation;
            // The absolute difference ignores which level is higher. The same height applies to
            // every wall.
            double fixedBrickworkHeight = Math.Abs(plinthLevel - foundationLevel);

            // A zero gap is replaced with 2.0 so areas are not all zero.
            if (fixedBrickworkHeight <= 0.0)
            {
                fixedBrickworkHeight = 2.0;
            }

            foreach (Wall wall in outerWalls)
            {
                double thicknessMeters = GetWallThickness(wall);

                // Walls from 0.21 to 0.25 m thick are kept. The 0.23 fallback in GetWallThickness
                // means a wall with unreadable width is kept too.
                if (Math.Abs(thicknessMeters - 0.23) > 0.02)
                {
                    continue;
                }

                string wallMark = wall.Name;
                double lengthMeters = GetWallLength(wall);
                if (lengthMeters <= 0.0) lengthMeters = 3.0;

                // Example: a 6.00 m wall with a 2.00 m height gives 12.00 Sqm. Width is left blank
                // in the row because it does not enter the product.
                double qty = lengthMeters * fixedBrickworkHeight; // Sqm
                totalQty += qty;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Outer Wall Surface (230mm): {wallMark} [ID: {wall.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = lengthMeters.ToString("F2"),
                    Width = "",
                    HeightDepth = fixedBrickworkHeight.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"230mm outer wall surface area from Bottom of Foundation to Top of Plinth ({fixedBrickworkHeight:F2}m)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No 230mm outer walls found for Item 9]",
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
        /// Uses the built-in curve length, a Length parameter, or the location curve, in that
        /// order, converted from feet to meters. It returns 3.0 m if all of these are missing.
        /// </summary>
        private double GetWallLength(Wall wall)
        {
            Parameter lenParam = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? wall.LookupParameter("Length");
            if (lenParam != null && lenParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);
            }

            if (wall.Location is LocationCurve locCurve && locCurve.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(locCurve.Curve.Length, UnitTypeId.Meters);
            }

            return 3.0;
        }

        /// <summary>
        /// Checks compound-structure width, then the type's Width parameter, then the instance's
        /// Width parameter, converting internal feet to meters. It returns 0.23 otherwise.
        /// </summary>
        private double GetWallThickness(Wall wall)
        {
            WallType type = wall.WallType;
            if (type != null)
            {
                CompoundStructure cs = type.GetCompoundStructure();
                if (cs != null)
                {
                    return UnitUtils.ConvertFromInternalUnits(cs.GetWidth(), UnitTypeId.Meters);
                }
                Parameter widParam = type.LookupParameter("Width");
                if (widParam != null && widParam.HasValue)
                {
                    return UnitUtils.ConvertFromInternalUnits(widParam.AsDouble(), UnitTypeId.Meters);
                }
            }

            Parameter wid = wall.LookupParameter("Width");
            if (wid != null && wid.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(wid.AsDouble(), UnitTypeId.Meters);
            }

            return 0.23;
        }
    }
}

/*
 * Estimates the brickwork volume of 230mm walls from the bottom of foundation up to the bottom of
 * plinth. Calculate keeps wall-category Wall elements and skips any whose GetWallThickness result
 * is more than 0.02 m from 0.23. It multiplies length, thickness and one shared height from the
 * injected ProjectLevels for each kept wall. Each wall gives one Cum row and adds to totalQty. A
 * placeholder row is returned when none qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item13Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        /// <summary>
        /// Null levels become a new ProjectLevels, so _levels can be read without a null check.
        /// </summary>
        public Item13Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            // The list provides the Document only. An empty list returns no rows, not the
            // placeholder.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var outerWalls = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == -2000011) // OST_Walls
                .OfType<Wall>()
                .ToList();

            // A BottomOfPlinth of exactly zero is treated as unset and replaced with 1.57.
            double plinthLevel = _levels.BottomOfPlinth != 0 ? _levels.BottomOfPlinth : 1.57;
            double foundationLevel = _levels.BottomOfFoundation;
            // Example: with BottomOfPlinth unset and BottomOfFoundation at 0, the height is 1.57.
            // The absolute value means the order of the two levels does not matter.
            double fixedBrickworkHeight = Math.Abs(plinthLevel - foundationLevel);

            // If the two levels coincide, for instance BottomOfFoundation also equals 1.57, the
            // zero gap falls back to 1.57.
            if (fixedBrickworkHeight <= 0.0)
            {
                fixedBrickworkHeight = 1.57;
            }

            foreach (Wall wall in outerWalls)
            {
                double thicknessMeters = GetWallThickness(wall);

                // Widths from 0.21 to 0.25 m pass. A wall with no readable width gets 0.23 and
                // passes too.
                if (Math.Abs(thicknessMeters - 0.23) > 0.02)
                {
                    continue;
                }

                string wallMark = wall.Name;
                double lengthMeters = GetWallLength(wall);
                if (lengthMeters <= 0.0) lengthMeters = 3.0;

                // Example: a 4.00 m wall, 0.23 m thick, at 1.57 m height gives 1.4444, shown as
                // 1.44 Cum while totalQty keeps the full value.
                double volume = lengthMeters * thicknessMeters * fixedBrickworkHeight;
                totalQty += volume;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Outer Wall (Item 13): {wallMark} [ID: {wall.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = lengthMeters.ToString("F2"),
                    Width = thicknessMeters.ToString("F2"),
                    HeightDepth = fixedBrickworkHeight.ToString("F2"),
                    Qty = volume.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"230mm outer wall work with previous height logic up to bottom of plinth ({fixedBrickworkHeight:F2}m)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No 230mm outer walls found for Item 13]",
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
        /// Length comes from the built-in curve length, then a Length parameter, then the location
        /// curve, converted from feet to meters, with 3.0 m when all fail.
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
        /// Thickness comes from the type's compound-structure width, the type's Width parameter, or
        /// the instance's Width parameter, in that order, converted from feet to meters.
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

/*
 * Estimates the volume of brickwork in 230mm walls between two project levels. Calculate keeps the
 * wall-category Wall elements from the list and asks GetWallThickness for each one's width in
 * meters. It skips walls not close to 0.23 m and multiplies GetWallLength by the thickness and by
 * one height shared by all walls, taken from the injected ProjectLevels. Each kept wall adds one
 * Cum row and its volume to totalQty. If no wall qualifies, a single placeholder row is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item08Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        /// <summary>
        /// A null argument is replaced with a new ProjectLevels, so _levels is never null when
        /// Calculate reads it.
        /// </summary>
        public Item08Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            // The list only supplies the Document. An empty list, or a first element without a
            // document, returns an empty list without the placeholder row.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            var outerWalls = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == -2000011) // OST_Walls
                .OfType<Wall>()
                .ToList();

            double plinthLevel = _levels.TopOfPlinth;
            double foundationLevel = _levels.BottomOfFoundation;
            // The absolute gap makes the order of the two levels irrelevant. The result is used as
            // meters in the volume and in the row text.
            double fixedBrickworkHeight = Math.Abs(plinthLevel - foundationLevel);

            // Equal levels would give zero and so zero every volume, so 2.0 is used instead.
            if (fixedBrickworkHeight <= 0.0)
            {
                fixedBrickworkHeight = 2.0;
            }

            foreach (Wall wall in outerWalls)
            {
                double thicknessMeters = GetWallThickness(wall);

                // Widths from 0.21 to 0.25 m pass. A wall whose width can't be read comes back as
                // 0.23 and is counted.
                if (Math.Abs(thicknessMeters - 0.23) > 0.02)
                {
                    continue;
                }

                string wallMark = wall.Name;
                double lengthMeters = GetWallLength(wall);
                if (lengthMeters <= 0.0) lengthMeters = 3.0;

                // Example: a 5.00 m wall, 0.23 m thick, with a 2.00 m height gives 2.30 Cum.
                // totalQty adds the unrounded value, while the row shows two decimals.
                double volume = lengthMeters * thicknessMeters * fixedBrickworkHeight;
                totalQty += volume;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Outer Wall (230mm): {wallMark} [ID: {wall.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = lengthMeters.ToString("F2"),
                    Width = thicknessMeters.ToString("F2"),
                    HeightDepth = fixedBrickworkHeight.ToString("F2"),
                    Qty = volume.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"230mm outer wall brickwork from Bottom of Foundation to Top of Plinth ({fixedBrickworkHeight:F2}m)."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No 230mm outer walls found]",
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
        /// Tries the built-in curve length, then a parameter named Length, then the location
        /// curve's length, each converted from internal feet to meters. 3.0 m is the last resort.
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
        /// Takes the total compound-structure width of the type first, then a Width parameter on
        /// the type, then one on the instance, all converted from internal feet to meters.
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

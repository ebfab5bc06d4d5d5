/*
 * Estimates one layout area for the whole building from the extents of its walls plus a 5 m
 * allowance. Calculate takes every wall-category element from the list and merges their bounding
 * boxes into one. It converts the X and Y spans to meters and adds 5.0 m to each. The product
 * becomes a single Sqm row and totalQty. With no walls it returns a placeholder row instead. An
 * empty list returns nothing at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item11Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item11Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();

            Document doc = collector.FirstOrDefault()?.Document;
            // The Document is not used further here. This check only ends early, with no rows,
            // when the list is empty.
            if (doc == null) return rows;

            // Elements are filtered by category only, not cast to Wall, so any element in the wall
            // category adds to the extents.
            var walls = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == -2000011) // OST_Walls
                .ToList();

            if (walls.Count > 0)
            {
                // These defaults, 10 by 8 m, remain if no wall has a bounding box or if anything
                // in the try block throws.
                double globalMinX = 10.0;
                double globalMinY = 8.0;

                try
                {
                    BoundingBoxXYZ overallBB = null;
                    foreach (Element wall in walls)
                    {
                        BoundingBoxXYZ bb = wall.get_BoundingBox(null);
                        if (bb != null)
                        {
                            // The first box found becomes the running box. Each later box widens
                            // its Min and Max component by component.
                            if (overallBB == null)
                            {
                                overallBB = bb;
                            }
                            else
                            {
                                overallBB.Min = new XYZ(
                                    Math.Min(overallBB.Min.X, bb.Min.X),
                                    Math.Min(overallBB.Min.Y, bb.Min.Y),
                                    Math.Min(overallBB.Min.Z, bb.Min.Z)
                                );

                                overallBB.Max = new XYZ(
                                    Math.Max(overallBB.Max.X, bb.Max.X),
                                    Math.Max(overallBB.Max.Y, bb.Max.Y),
                                    Math.Max(overallBB.Max.Z, bb.Max.Z)
                                );
                            }
                        }
                    }

                    if (overallBB != null)
                    {
                        // Only the plan spans in X and Y are used. The Z extent is merged but
                        // never read.
                        double lenFeet = Math.Abs(overallBB.Max.X - overallBB.Min.X);
                        double widFeet = Math.Abs(overallBB.Max.Y - overallBB.Min.Y);

                        globalMinX = UnitUtils.ConvertFromInternalUnits(lenFeet, UnitTypeId.Meters);
                        globalMinY = UnitUtils.ConvertFromInternalUnits(widFeet, UnitTypeId.Meters);
                    }
                }
                catch (Exception)
                {
                }

                // Example: walls spanning 20 by 12 m give 25 × 17 = 425 Sqm. With the defaults the
                // result is 15 × 13 = 195 Sqm.
                double adjustedLength = globalMinX + 5.0;
                double adjustedWidth = globalMinY + 5.0;
                double area = adjustedLength * adjustedWidth;

                // Only one row is ever produced, so totalQty equals that row's unrounded area.
                totalQty += area;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> Outer Building Layout Area (With 5m Offset)",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = adjustedLength.ToString("F2"),
                    Width = adjustedWidth.ToString("F2"),
                    HeightDepth = "",
                    Qty = area.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Outer layout length + 5m ({adjustedLength:F2}m), width + 5m ({adjustedWidth:F2}m), no height/depth, no foundations."
                });
            }

            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No walls found for Item 11 layout]",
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
    }
}

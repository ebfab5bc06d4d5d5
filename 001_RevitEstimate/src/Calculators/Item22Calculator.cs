/*
 * Estimates outer plaster area in square metres on walls at least 0.22 m thick, split by storey,
 * with door and window openings deducted. Storey bands are built first from the project levels.
 * Each wall is then cut into per-band segments, and each segment's length × overlap height becomes
 * a positive row. Openings are matched to a band afterwards and deducted only when their host wall
 * has a plastered segment in that band, so the two passes are tied together through a shared set
 * of wall-and-floor keys. totalQty is the net of additions and deductions, and rows come out with
 * additions first, then a separator and the deductions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item22Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item22Calculator(ProjectLevels levels = null)
        {
            // With no levels passed, a default ProjectLevels is used, so _levels is never null.
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var positiveRows = new List<EstimateRowModel>();
            var negativeRows = new List<EstimateRowModel>();
            var rows = new List<EstimateRowModel>();

            Document doc = collector.FirstOrDefault()?.Document;
            // An empty collector returns an empty list with totalQty 0, without the placeholder
            // row.
            if (doc == null) return rows;

            // --- 0. WORK OUT EVERY REAL FLOOR LEVEL RANGE ---
            var floors = new List<FloorLevelInfo>();
            // The ground-floor band always exists and runs from TopOfPlinth to SlabTop; every band
            // above it is optional.
            floors.Add(new FloorLevelInfo
            {
                Name = "GF",
                BottomZ = _levels.TopOfPlinth,
                TopZ = _levels.SlabTop
            });

            double prevFloorTopZ = _levels.SlabTop;
            // A level equal to -8888 or 0 is skipped, and the next included level then starts from
            // the last included top. For example, with FF skipped, the SF band runs from SlabTop
            // to SecondFloorSlabTop.
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo
                {
                    Name = "FF",
                    BottomZ = prevFloorTopZ,
                    TopZ = _levels.FirstFloorSlabTop
                });
                prevFloorTopZ = _levels.FirstFloorSlabTop;
            }

            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo
                {
                    Name = "SF",
                    BottomZ = prevFloorTopZ,
                    TopZ = _levels.SecondFloorSlabTop
                });
                prevFloorTopZ = _levels.SecondFloorSlabTop;
            }

            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo
                {
                    Name = "TF",
                    BottomZ = prevFloorTopZ,
                    TopZ = _levels.ThirdFloorSlabTop
                });
                prevFloorTopZ = _levels.ThirdFloorSlabTop;
            }

            // Terrace is the last band, so prevFloorTopZ is not advanced after it.
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo
                {
                    Name = "Terrace",
                    BottomZ = prevFloorTopZ,
                    TopZ = _levels.TerraceRoofTop
                });
            }

            // --- 1. FILTER WALLS & PROCESS EACH SEGMENT SEPARATELY ---
            var walls = collector
                .Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
                .OfType<Wall>()
                .ToList();

            // Holds keys of the form wallId_floorName for each wall segment that received plaster.
            // The opening pass reads them, so walls must be processed before openings.
            var processedPlasterSegments = new HashSet<string>();

            foreach (var wall in walls)
            {
                // Thickness falls back to 0.23 m when nothing can be read, so such walls pass the
                // 0.22 m cut-off.
                double wallThicknessM = GetWallThickness(wall);
                if (wallThicknessM < 0.22) continue; // Exclude internal walls

                BoundingBoxXYZ wallBB = wall.get_BoundingBox(null);
                if (wallBB == null) continue;

                // Revit internal lengths are in feet; converting them to metres lets them be
                // compared with the level values.
                double wallMinZ = UnitUtils.ConvertFromInternalUnits(wallBB.Min.Z, UnitTypeId.Meters);
                double wallMaxZ = UnitUtils.ConvertFromInternalUnits(wallBB.Max.Z, UnitTypeId.Meters);

                foreach (var floor in floors)
                {
                    // The segment is the intersection of the wall's height range with the band. A
                    // wall from 0.6 m to 7.0 m against a GF band of 0.45–3.5 m gives 0.6–3.5, i.e.
                    // 2.9 m.
                    double overlapBottom = Math.Max(wallMinZ, floor.BottomZ);
                    double overlapTop = Math.Min(wallMaxZ, floor.TopZ);
                    double segmentHeight = overlapTop - overlapBottom;

                    // If wall exists in this floor band (at least 0.05m overlap)
                    if (segmentHeight > 0.05)
                    {
                        double wallLengthM = GetWallLength(wall);
                        // GetWallLength already falls back to 3.0; this line also covers a
                        // parameter that reads as zero or negative.
                        if (wallLengthM <= 0) wallLengthM = 3.0;

                        // For example, a 5 m wall with a 2.9 m segment adds 14.5 sqm.
                        double plasterArea = wallLengthM * segmentHeight;
                        totalQty += plasterArea;

                        string key = $"{wall.Id}_{floor.Name}";
                        processedPlasterSegments.Add(key);

                        positiveRows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Outer Plaster on {wallThicknessM * 1000:F0}mm Wall ({floor.Name}): {wall.Name} [ID: {wall.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = "1",
                            Length = wallLengthM.ToString("F2"),
                            Width = "",
                            HeightDepth = segmentHeight.ToString("F2"),
                            Qty = plasterArea.ToString("F2"),
                            Unit = "Sqm",
                            Remarks = $"Plaster Area (L={wallLengthM:F2}m x H={segmentHeight:F2}m) in {floor.Name}."
                        });
                    }
                }
            }

            // --- 2. FILTER DOORS & WINDOWS & CALCULATE DEDUCTIONS ---
            var openings = collector
                .Where(e => e is FamilyInstance &&
                            e.Category != null &&
                            (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors ||
                             e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows))
                .Cast<FamilyInstance>()
                .ToList();

            foreach (var inst in openings)
            {
                // Only hosted openings are considered, since the deduction key is built from the
                // host's Id.
                if (inst.Host != null)
                {
                    BoundingBoxXYZ instBB = inst.get_BoundingBox(null);
                    if (instBB == null) continue;

                    double instCenterZ = UnitUtils.ConvertFromInternalUnits(
                        (instBB.Min.Z + instBB.Max.Z) / 2.0,
                        UnitTypeId.Meters);

                    // Bands are widened by 0.5 m on each side and the list runs from GF upward, so
                    // an opening near a boundary falls to the lower floor. A centre at 3.8 m with
                    // a GF top of 3.5 m matches GF, not FF.
                    var matchingFloor = floors.FirstOrDefault(f =>
                        instCenterZ >= f.BottomZ - 0.5 &&
                        instCenterZ <= f.TopZ + 0.5);

                    if (matchingFloor != null)
                    {
                        string key = $"{inst.Host.Id}_{matchingFloor.Name}";

                        // Openings whose host wall has no plastered segment in that band are
                        // dropped without a row. This covers thin walls, walls with no overlap,
                        // and hosts absent from the collector.
                        if (processedPlasterSegments.Contains(key))
                        {
                            double instWidthM = GetDimensionFromTypeOrInstance(inst, "Width");
                            // A width that reads as exactly 0 is treated as missing, so Rough
                            // Width is tried next and then a 1.0 m default. Height follows the
                            // same path with Rough Height and 2.10 m.
                            if (instWidthM == 0) instWidthM = GetDimensionFromTypeOrInstance(inst, "Rough Width");
                            if (instWidthM == 0) instWidthM = 1.0;

                            double instHeightM = GetDimensionFromTypeOrInstance(inst, "Height");
                            if (instHeightM == 0) instHeightM = GetDimensionFromTypeOrInstance(inst, "Rough Height");
                            if (instHeightM == 0) instHeightM = 2.10;

                            // Stored as a negative value so that summing into totalQty nets it
                            // off: a 1.2 m × 2.1 m window gives -2.52 sqm.
                            double deductionArea = -1.0 * (instWidthM * instHeightM);
                            totalQty += deductionArea;

                            negativeRows.Add(new EstimateRowModel
                            {
                                SNo = "",
                                ItemOfWork = $"   -> Deduct Plaster {inst.Category.Name} ({matchingFloor.Name}): {inst.Name} [ID: {inst.Id}]",
                                NosOfFlats = "-",
                                NosOfInstance = "1",
                                Length = instWidthM.ToString("F2"),
                                Width = "",
                                HeightDepth = instHeightM.ToString("F2"),
                                Qty = deductionArea.ToString("F2"),
                                Unit = "Sqm",
                                Remarks = $"Area deducted from {matchingFloor.Name} segment of wall [ID: {inst.Host.Id}]."
                            });
                        }
                    }
                }
            }

            // --- 3. COMBINE & OUTPUT ---
            if (positiveRows.Count > 0)
            {
                // Deductions and their separator row are emitted only when positive rows exist.
                // With none, no keys were recorded, so no deductions were counted either and
                // totalQty stays 0.
                rows.AddRange(positiveRows);
                if (negativeRows.Count > 0)
                {
                    rows.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = "   -> --- DEDUCTIONS FOR DOORS & WINDOWS ---",
                        NosOfFlats = "-",
                        NosOfInstance = "-",
                        Length = "-",
                        Width = "-",
                        HeightDepth = "-",
                        Qty = "-",
                        Unit = "-",
                        Remarks = "Negative areas applied."
                    });
                    rows.AddRange(negativeRows);
                }
            }
            else
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No >=230mm brick walls found for outer plaster]",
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

        // --- HELPER METHODS ---
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            // The type (Symbol) parameter is read first and wins over an instance parameter of the
            // same name. 0 is returned when neither has a value.
            if (inst.Symbol != null)
            {
                Parameter typeParam = inst.Symbol.LookupParameter(paramName);
                if (typeParam != null && typeParam.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(typeParam.AsDouble(), UnitTypeId.Meters);
            }

            Parameter instParam = inst.LookupParameter(paramName);
            if (instParam != null && instParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(instParam.AsDouble(), UnitTypeId.Meters);

            return 0.0;
        }

        private double GetWallLength(Wall wall)
        {
            // Length comes from the built-in curve length, then a Length parameter, then the
            // location curve's length, and finally a 3.0 m default.
            Parameter lenParam = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? wall.LookupParameter("Length");
            if (lenParam != null && lenParam.HasValue)
                return UnitUtils.ConvertFromInternalUnits(lenParam.AsDouble(), UnitTypeId.Meters);

            if (wall.Location is LocationCurve locCurve && locCurve.Curve != null)
                return UnitUtils.ConvertFromInternalUnits(locCurve.Curve.Length, UnitTypeId.Meters);

            return 3.0;
        }

        private double GetWallThickness(Wall wall)
        {
            WallType wType = wall.WallType;
            if (wType != null)
            {
                // The compound structure's total width is preferred. The type's Width parameter
                // and then the instance's Width parameter are fallbacks.
                CompoundStructure comp = wType.GetCompoundStructure();
                if (comp != null)
                    return UnitUtils.ConvertFromInternalUnits(comp.GetWidth(), UnitTypeId.Meters);

                Parameter width = wType.LookupParameter("Width");
                if (width != null && width.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(width.AsDouble(), UnitTypeId.Meters);
            }

            Parameter widthInst = wall.LookupParameter("Width");
            if (widthInst != null && widthInst.HasValue)
                return UnitUtils.ConvertFromInternalUnits(widthInst.AsDouble(), UnitTypeId.Meters);

            return 0.23;
        }

        /// <summary>
        /// One storey band in metres. Each band's BottomZ equals the TopZ of the band below it, so
        /// the bands touch without gaps.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            /// <summary>
            /// Absolute band size; for example, 0.45 to 3.5 gives 3.05.
            /// </summary>
            public double Height => Math.Abs(TopZ - BottomZ);
        }
    }
}

/*
 * Estimates brickwork volume, in cubic meters, for walls at least 0.22 m thick and for stair
 * steps, split across storey bands built from the supplied project levels. Calculate first derives
 * the storey bands, then cuts each qualifying wall's bounding-box height into per-band pieces and
 * records each piece's thickness. It then subtracts door and window openings only where the host
 * wall has a piece in the band that contains the opening. Stair volumes follow, and all rows are
 * assembled into one list while the running total is returned through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item18Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights used to build the storey bands; they are compared directly with
        /// bounding-box Z values converted to meters, so they must be meters too.
        /// </summary>
        private ProjectLevels _levels;

        /// <summary>
        /// A null argument gives a default ProjectLevels instead, so later member access on the
        /// field cannot hit a null.
        /// </summary>
        public Item18Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// One storey band, with its name used in row labels and in the wall-piece keys that match
        /// openings to walls.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            /// <summary>
            /// Abs keeps the height positive even when a level pair is given top-below-bottom.
            /// </summary>
            public double Height => Math.Abs(TopZ - BottomZ);
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0.0;
            var rows = new List<EstimateRowModel>();
            var detailRows = new List<EstimateRowModel>();
            var deductionRows = new List<EstimateRowModel>();

            // An empty collector returns an empty list and a total of 0, without the "nothing
            // found" row added at the end.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // Build floor levels for GF, FF, SF, TF and Terrace
            List<FloorLevelInfo> floorLevels = new List<FloorLevelInfo>();

            // GF: Top of Plinth to GF Slab Top
            floorLevels.Add(new FloorLevelInfo
            {
                Name = "GF",
                BottomZ = _levels.TopOfPlinth,
                TopZ = _levels.SlabTop
            });

            // Tracks the top of the last band added, so each optional band starts where the
            // previous included one ended; if SF is skipped, TF runs from the FF top.
            double currentLevel = _levels.SlabTop;

            // FF: GF Top to FF Top
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo
                {
                    Name = "FF",
                    BottomZ = currentLevel,
                    TopZ = _levels.FirstFloorSlabTop
                });
                currentLevel = _levels.FirstFloorSlabTop;
            }

            // SF: FF Top to SF Top
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo
                {
                    Name = "SF",
                    BottomZ = currentLevel,
                    TopZ = _levels.SecondFloorSlabTop
                });
                currentLevel = _levels.SecondFloorSlabTop;
            }

            // TF: SF Top to TF Top
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo
                {
                    Name = "TF",
                    BottomZ = currentLevel,
                    TopZ = _levels.ThirdFloorSlabTop
                });
                currentLevel = _levels.ThirdFloorSlabTop;
            }

            // Terrace: TF Top to Terrace Top
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floorLevels.Add(new FloorLevelInfo
                {
                    Name = "Terrace",
                    BottomZ = currentLevel,
                    TopZ = _levels.TerraceRoofTop
                });
            }

            // Process Walls
            var walls = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls).OfType<Wall>().ToList();
            // Maps "wallId_floorName" to the wall thickness, letting the opening pass find the
            // host piece and deduct at the same thickness.
            var wallPieceVolumes = new Dictionary<string, double>();

            foreach (var wall in walls)
            {
                double thickness = GetWallThickness(wall);
                // Thin walls are left out, so 0.115 m is skipped while 0.23 m, or the 0.230
                // default from GetWallThickness, is kept.
                if (thickness < 0.22) continue;

                BoundingBoxXYZ bbox = wall.get_BoundingBox(null);
                if (bbox == null) continue;

                double wallMinZ = UnitUtils.ConvertFromInternalUnits(bbox.Min.Z, UnitTypeId.Meters);
                double wallMaxZ = UnitUtils.ConvertFromInternalUnits(bbox.Max.Z, UnitTypeId.Meters);

                foreach (var floor in floorLevels)
                {
                    // Overlap of the wall's vertical extent with the band; e.g. a wall from 0 to
                    // 6.3 m against a GF band of 0.45 to 3.15 m gives 2.7 m.
                    double overlapMin = Math.Max(wallMinZ, floor.BottomZ);
                    double overlapMax = Math.Min(wallMaxZ, floor.TopZ);
                    double overlapHeight = overlapMax - overlapMin;

                    // Walls that only touch a band edge give zero or negative overlap and are
                    // ignored, as are slivers of 5 cm or less.
                    if (overlapHeight > 0.05) // Min 5cm overlap
                    {
                        double wallLength = GetWallLength(wall);
                        // A zero or negative length falls back to 3.0 m, the same default
                        // GetWallLength uses when nothing is found.
                        if (wallLength <= 0) wallLength = 3.0;
                        // E.g. length 5 m, thickness 0.23 m and overlap 2.7 m give 3.105 cum for
                        // this piece.
                        double qty = wallLength * thickness * overlapHeight;
                        totalQty += qty;

                        string pieceKey = $"{wall.Id}_{floor.Name}";
                        // If the collector lists the same wall twice, the entry is simply
                        // overwritten, but the volume is still added twice.
                        wallPieceVolumes[pieceKey] = thickness;

                        detailRows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Brick Wall {(thickness * 1000):F0}mm ({floor.Name}): {wall.Name} [ID: {wall.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = "1",
                            Length = wallLength.ToString("F2"),
                            Width = thickness.ToString("F2"),
                            HeightDepth = overlapHeight.ToString("F2"),
                            Qty = qty.ToString("F2"),
                            Unit = "Cum",
                            Remarks = $"Split wall for {floor.Name} (Overlap from {overlapMin:F2}m to {overlapMax:F2}m)."
                        });
                    }
                }
            }

            // Process Openings (Doors & Windows) hosted by walls
            var openings = collector.Where(e => e is FamilyInstance && e.Category != null &&
                (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors ||
                 e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows))
                .Cast<FamilyInstance>().ToList();

            // Openings with no host wall are skipped, and so are those whose host has no
            // qualifying piece in the matched band.
            foreach (var inst in openings)
            {
                if (inst.Host != null)
                {
                    BoundingBoxXYZ instBBox = inst.get_BoundingBox(null);
                    if (instBBox == null) continue;

                    double instCenterZ = UnitUtils.ConvertFromInternalUnits((instBBox.Min.Z + instBBox.Max.Z) / 2.0, UnitTypeId.Meters);

                    // Find floor level segment matching instance center Z
                    var floor = floorLevels.FirstOrDefault(f => instCenterZ >= (f.BottomZ - 0.5) && instCenterZ <= (f.TopZ + 0.5));
                    if (floor != null)
                    {
                        string searchKey = $"{inst.Host.Id}_{floor.Name}";
                        if (wallPieceVolumes.ContainsKey(searchKey))
                        {
                            double hostThickness = wallPieceVolumes[searchKey];

                            // Opening dimensions
                            double opWidth = GetDimensionFromTypeOrInstance(inst, "Width");
                            // Falls back from Width to Rough Width, then to 1.0 m; zero from
                            // either lookup means not found.
                            if (opWidth == 0) opWidth = GetDimensionFromTypeOrInstance(inst, "Rough Width");
                            if (opWidth == 0) opWidth = 1.0;

                            double opHeight = GetDimensionFromTypeOrInstance(inst, "Height");
                            if (opHeight == 0) opHeight = GetDimensionFromTypeOrInstance(inst, "Rough Height");
                            if (opHeight == 0) opHeight = 2.1;

                            // Stored negative so it lowers totalQty directly; with the 1.0 m by
                            // 2.1 m defaults and 0.23 m walls, that is -0.483 cum.
                            double deductionQty = -1.0 * (opWidth * opHeight * hostThickness);
                            totalQty += deductionQty;

                            deductionRows.Add(new EstimateRowModel
                            {
                                SNo = "",
                                ItemOfWork = $"   -> Deduct {inst.Category.Name} ({floor.Name}): {inst.Name} [ID: {inst.Id}]",
                                NosOfFlats = "-",
                                NosOfInstance = "1",
                                Length = opWidth.ToString("F2"),
                                Width = hostThickness.ToString("F2"),
                                HeightDepth = opHeight.ToString("F2"),
                                Qty = deductionQty.ToString("F2"),
                                Unit = "Cum",
                                Remarks = $"Deducted from {floor.Name} segment of wall [ID: {inst.Host.Id}]."
                            });
                        }
                    }
                }
            }

            // Process Stairs (Stair instance type)
            var stairs = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Stairs)
                .OfType<Autodesk.Revit.DB.Architecture.Stairs>().ToList();
            foreach (var stair in stairs)
            {
                // Each parameter is looked up twice, and any value of zero or below falls back to
                // 15 risers, 14 treads, 0.15 m riser, 0.25 m tread and 1.2 m width.
                int risers = GetParameterInt(stair, "Actual Risers") > 0 ? GetParameterInt(stair, "Actual Risers") : 15;
                int treads = GetParameterInt(stair, "Actual Treads") > 0 ? GetParameterInt(stair, "Actual Treads") : 14;
                double riserH = GetParameterDouble(stair, "Actual Riser Height") > 0 ? GetParameterDouble(stair, "Actual Riser Height") : 0.15;
                double treadD = GetParameterDouble(stair, "Actual Tread Depth") > 0 ? GetParameterDouble(stair, "Actual Tread Depth") : 0.25;
                double stairsWidth = GetParameterDouble(stair, "Width") > 0 ? GetParameterDouble(stair, "Width") : 1.2;

                // Each step is treated as a triangle in section, so half of riser times tread,
                // times width; the defaults give 0.0225 cum per step.
                double singleStepVolume = 0.5 * riserH * treadD * stairsWidth;
                // The count multiplies treads, not risers; with defaults 14 × 0.0225 = 0.315 cum.
                double qty = treads * singleStepVolume;
                totalQty += qty;

                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Brick Work in Stair Steps: {stair.Name} [ID: {stair.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = treads.ToString(),
                    Length = treadD.ToString("F2"),
                    Width = stairsWidth.ToString("F2"),
                    HeightDepth = riserH.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Cum",
                    Remarks = $"Brick work in stair steps volume ({treads} steps x 0.5 x R x T x W)."
                });
            }

            // Final order is wall pieces, then stair rows, then a separator and deductions.
            // Deductions need a matching wall piece, so they only exist when detail rows exist.
            if (detailRows.Count > 0 || rows.Count > 0)
            {
                // Wall pieces go ahead of the stair rows already held in rows.
                rows.InsertRange(0, detailRows);

                if (deductionRows.Count > 0)
                {
                    rows.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = "   -> --- DEDUCTIONS ---",
                        NosOfFlats = "-",
                        NosOfInstance = "-",
                        Length = "-",
                        Width = "-",
                        HeightDepth = "-",
                        Qty = "-",
                        Unit = "-",
                        Remarks = "-"
                    });
                    rows.AddRange(deductionRows);
                }
            }
            else
            {
                // Placeholder row for when neither walls nor stairs produced anything; totalQty
                // stays 0 in that case.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No >=230mm brick walls or stairs found]",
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
        /// Returns 0 when the parameter is missing or has no value, which callers read as "use the
        /// default".
        /// </summary>
        private int GetParameterInt(Element elem, string paramName)
        {
            Parameter param = elem.LookupParameter(paramName);
            if (param != null && param.HasValue) return param.AsInteger();
            return 0;
        }

        private double GetParameterDouble(Element elem, string paramName)
        {
            Parameter param = elem.LookupParameter(paramName);
            // Converts from Revit internal units to meters, so it is only meaningful for length
            // parameters.
            if (param != null && param.HasValue) return UnitUtils.ConvertFromInternalUnits(param.AsDouble(), UnitTypeId.Meters);
            return 0.0;
        }

        /// <summary>
        /// The type (Symbol) parameter takes priority over the instance one, and an instance value
        /// is read only when the type lacks the parameter or its value.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            if (inst.Symbol != null)
            {
                Parameter typeParam = inst.Symbol.LookupParameter(paramName);
                // Returns the type value even if it is zero, and in that case the instance
                // parameter is not consulted.
                if (typeParam != null && typeParam.HasValue) return UnitUtils.ConvertFromInternalUnits(typeParam.AsDouble(), UnitTypeId.Meters);
            }
            Parameter instParam = inst.LookupParameter(paramName);
            if (instParam != null && instParam.HasValue) return UnitUtils.ConvertFromInternalUnits(instParam.AsDouble(), UnitTypeId.Meters);
            return 0.0;
        }

        /// <summary>
        /// Tries the built-in curve length, then a parameter named Length, then the location curve
        /// length, and finally 3.0 m.
        /// </summary>
        private double GetWallLength(Wall wall)
        {
            Parameter param = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? wall.LookupParameter("Length");
            if (param != null && param.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(param.AsDouble(), UnitTypeId.Meters);
            }
            LocationCurve loc = wall.Location as LocationCurve;
            if (loc != null && loc.Curve != null)
            {
                return UnitUtils.ConvertFromInternalUnits(loc.Curve.Length, UnitTypeId.Meters);
            }
            return 3.0;
        }

        /// <summary>
        /// Prefers the compound-structure total width, then a Width parameter on the type, then on
        /// the instance. The 0.230 m default passes the 0.22 m filter in Calculate.
        /// </summary>
        private double GetWallThickness(Wall wall)
        {
            WallType wt = wall.WallType;
            if (wt != null)
            {
                CompoundStructure cs = wt.GetCompoundStructure();
                // A compound structure, when present, decides the result and the type Width
                // parameter is not read.
                if (cs != null) return UnitUtils.ConvertFromInternalUnits(cs.GetWidth(), UnitTypeId.Meters);
                Parameter p = wt.LookupParameter("Width");
                if (p != null && p.HasValue) return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            Parameter pInst = wall.LookupParameter("Width");
            if (pInst != null && pInst.HasValue) return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0.230;
        }
    }
}

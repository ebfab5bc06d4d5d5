/*
 * Counts the running metres of bar courses in thin walls, split by storey, less the courses cut
 * out by doors and windows. Floor bands are stacked from the ProjectLevels heights, each starting
 * where the last band added ended. Each wall not thicker than the limit is intersected with every
 * band, and each overlap becomes a course count times the wall length. Counted segments are stored
 * as wall-id-and-floor keys, and an opening is deducted only when its host and the band found from
 * its centre height form such a key. Sizes come from Revit parameters in metres, with fixed
 * fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item20Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights in metres. A null argument is replaced by a new ProjectLevels in the
        /// constructor, so Calculate never has to test it.
        /// </summary>
        private ProjectLevels _levels;

        public Item20Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// totalQty accumulates positive course lengths from wall segments and negative lengths
        /// from openings, in the same loops that build the rows.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var wallRows = new List<EstimateRowModel>();
            var opRows = new List<EstimateRowModel>();

            // An empty collector, or a first element with no document, returns an empty list and a
            // zero total.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // Structure floors to analyze
            var floors = new List<FloorLevelInfo>();
            // Bands start at TopOfPlinth. Each enabled level begins at the previous band's top, so
            // a skipped level is bridged by the next enabled one.
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            
            double lastSlab = _levels.SlabTop;
            // A level equal to -8888 or 0 adds no band.
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = lastSlab, TopZ = _levels.FirstFloorSlabTop });
                lastSlab = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = lastSlab, TopZ = _levels.SecondFloorSlabTop });
                lastSlab = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = lastSlab, TopZ = _levels.ThirdFloorSlabTop });
                lastSlab = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = lastSlab, TopZ = _levels.TerraceRoofTop });
            }

            // Every course count divides a height by this spacing and rounds down.
            double dpc_spacing = 0.225; // 225mm vertical spacing

            var walls = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls).OfType<Wall>().ToList();
            // Holds "<wall id>_<floor name>" for each segment that produced a row, for matching
            // openings later.
            var wallInfoMap = new HashSet<string>();

            foreach (var wall in walls)
            {
                // Walls thicker than 0.229 m are skipped. An unreadable thickness defaults to
                // 0.115 m, so such walls are counted.
                double thickness = GetWallThickness(wall);

                // Brick wall thickness < 230mm
                if (thickness > 0.229) continue;

                var bbox = wall.get_BoundingBox(null);
                if (bbox == null) continue;

                double zMin = UnitUtils.ConvertFromInternalUnits(bbox.Min.Z, UnitTypeId.Meters);
                double zMax = UnitUtils.ConvertFromInternalUnits(bbox.Max.Z, UnitTypeId.Meters);

                // Split wall into floor segments
                foreach (var floor in floors)
                {
                    // Example: a wall from 0.45 m to 6.50 m with GF at 0.45–3.45 yields a GF
                    // overlap of 3.00 m.
                    double overlapBottom = Math.Max(zMin, floor.BottomZ);
                    double overlapTop = Math.Min(zMax, floor.TopZ);
                    double overlapHeight = overlapTop - overlapBottom;

                    if (overlapHeight > 0.05) // Ignore tiny slivers
                    {
                        // The full wall length is used for every band the wall crosses. A zero or
                        // negative length becomes 3.0 m.
                        double wallLen = GetWallLength(wall);
                        if (wallLen <= 0) wallLen = 3.0;

                        // Count along vertical height: floor((wallHeight) / 0.225)
                        int dpcCount = (int)Math.Floor(overlapHeight / dpc_spacing);
                        // Any kept segment gives at least one course: a 0.10 m overlap gives
                        // floor(0.44) = 0, which is raised to 1.
                        if (dpcCount <= 0) dpcCount = 1;

                        // The value held in volume is a length in Rm. A 3.00 m overlap gives
                        // floor(13.33) = 13 courses, and a 4.50 m wall then gives 58.50 Rm.
                        double volume = wallLen * dpcCount;
                        totalQty += volume;
                        string wallKey = $"{wall.Id}_{floor.Name}";
                        wallInfoMap.Add(wallKey);

                        wallRows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> 6mm/8mm Bars in Half Brick Wall ({floor.Name}): {wall.Name} [ID: {wall.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = dpcCount.ToString(),
                            Length = wallLen.ToString("F2"),
                            Width = "",
                            HeightDepth = "",
                            Qty = volume.ToString("F2"),
                            Unit = "Rm",
                            Remarks = $"Split wall ({floor.Name}). Overlap Height {overlapHeight:F2}m = {dpcCount} instances."
                        });
                    }
                }
            }

            // Deduct doors/windows hosted on the counted wall segments
            var instances = collector.Where(e => e is FamilyInstance && e.Category != null && 
                (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors ||
                 e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)).Cast<FamilyInstance>().ToList();

            foreach (var inst in instances)
            {
                // Only hosted openings with a bounding box are considered for deduction.
                if (inst.Host != null)
                {
                    var instBbox = inst.get_BoundingBox(null);
                    if (instBbox == null) continue;
                    // The opening's band is chosen from its bounding-box midpoint. Each band is
                    // widened by 0.5 m both ways and the first match in list order wins, so a
                    // centre at 3.70 m with GF top at 3.45 m lands in GF.
                    double instCenterZ = UnitUtils.ConvertFromInternalUnits((instBbox.Min.Z + instBbox.Max.Z) / 2.0, UnitTypeId.Meters);

                    // Find which floor segment this opening belongs to
                    var activeFloor = floors.FirstOrDefault(f => instCenterZ >= f.BottomZ - 0.5 && instCenterZ <= f.TopZ + 0.5);
                    if (activeFloor != null)
                    {
                        string wallKey = $"{inst.Host.Id}_{activeFloor.Name}";
                        // Nothing is deducted unless the host wall was counted in that same band.
                        if (wallInfoMap.Contains(wallKey))
                        {
                            // Width and height fall back to the rough parameters and then to 1.0 m
                            // and 2.1 m. A zero-valued parameter also falls through.
                            double w = GetDimensionFromTypeOrInstance(inst, "Width");
                            if (w == 0) w = GetDimensionFromTypeOrInstance(inst, "Rough Width");
                            if (w == 0) w = 1.0;

                            double h = GetDimensionFromTypeOrInstance(inst, "Height");
                            if (h == 0) h = GetDimensionFromTypeOrInstance(inst, "Rough Height");
                            if (h == 0) h = 2.1;

                            // Count vertical dpc spacing: floor(h / 0.225)
                            int dpcCount = (int)Math.Floor(h / dpc_spacing);
                            // Unlike wall segments, an opening shorter than 0.225 m gives 0
                            // courses and is skipped with no row and no deduction.
                            if (dpcCount <= 0) continue;

                            // The deduction is width times course count, negated: a 1.00 m × 2.10
                            // m opening gives floor(9.33) = 9 courses, so -9.00 Rm.
                            double wBy = -1.0 * (w * dpcCount);
                            totalQty += wBy;
                            opRows.Add(new EstimateRowModel
                            {
                                SNo = "",
                                ItemOfWork = $"   -> Deduct {inst.Category.Name} ({activeFloor.Name}): {inst.Name} [ID: {inst.Id}]",
                                NosOfFlats = "",
                                NosOfInstance = dpcCount.ToString(),
                                Length = w.ToString("F2"),
                                Width = "",
                                HeightDepth = "",
                                Qty = wBy.ToString("F2"),
                                Unit = "Rm",
                                Remarks = $"Deducted from {activeFloor.Name} wall segment [ID: {inst.Host.Id}]. Opening Height: {h:F2}m = {dpcCount} instances."
                            });
                        }
                    }
                }
            }

            // The separator and deduction rows follow only when wall rows exist. With no counted
            // segment, no opening can match a key, so the placeholder row stands alone.
            if (wallRows.Count > 0)
            {
                rows.AddRange(wallRows);
                if (opRows.Count > 0)
                {
                    rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> --- DEDUCTIONS FOR DOORS & WINDOWS ---", NosOfFlats = "", NosOfInstance = "", Length = "", Width = "", HeightDepth = "", Qty = "", Unit = "", Remarks = "Negative lengths applied." });
                    rows.AddRange(opRows);
                }
            }
            else
            {
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No <230mm brick walls found in enabled superstructure floors]", NosOfFlats = "-", NosOfInstance = "0", Length = "-", Width = "", HeightDepth = "", Qty = "0.00", Unit = "-", Remarks = "No elements detected." });
            }

            return rows;
        }

        /// <summary>
        /// Returns metres from the family type first and the instance second, or 0 when neither
        /// holds a value; callers treat 0 as not found.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            if (inst.Symbol != null)
            {
                Parameter pType = inst.Symbol.LookupParameter(paramName);
                if (pType != null && pType.HasValue) return UnitUtils.ConvertFromInternalUnits(pType.AsDouble(), UnitTypeId.Meters);
            }
            Parameter pInst = inst.LookupParameter(paramName);
            if (pInst != null && pInst.HasValue) return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0;
        }

        /// <summary>
        /// Length comes from the built-in curve length parameter, else a parameter named "Length",
        /// else the location curve, else 3.0 m.
        /// </summary>
        private double GetWallLength(Wall wall)
        {
            Parameter p = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) ?? wall.LookupParameter("Length");
            if (p != null && p.HasValue) return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            var lc = wall.Location as LocationCurve;
            if (lc != null && lc.Curve != null) return UnitUtils.ConvertFromInternalUnits(lc.Curve.Length, UnitTypeId.Meters);
            return 3.0;
        }

        /// <summary>
        /// Thickness is the compound structure's total width when present. Otherwise it is "Width"
        /// on the type, then on the instance, else 0.115 m.
        /// </summary>
        private double GetWallThickness(Wall wall)
        {
            var wallType = wall.WallType;
            if (wallType != null)
            {
                CompoundStructure cs = wallType.GetCompoundStructure();
                if (cs != null) return UnitUtils.ConvertFromInternalUnits(cs.GetWidth(), UnitTypeId.Meters);
                Parameter p = wallType.LookupParameter("Width");
                if (p != null && p.HasValue) return UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Meters);
            }
            Parameter pInst = wall.LookupParameter("Width");
            if (pInst != null && pInst.HasValue) return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0.115;
        }

        /// <summary>
        /// One storey band in metres. Height is the absolute gap between TopZ and BottomZ.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
            public double Height { get => Math.Abs(TopZ - BottomZ); }
        }
    }
}

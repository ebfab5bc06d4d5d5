/*
 * Computes the wall area in square metres for thin walls, split by storey, less the area of doors
 * and windows set in those walls. Calculate first builds a list of floor bands from the
 * ProjectLevels heights. It then intersects each qualifying wall's bounding-box height with every
 * band, making one row per wall segment. Each counted segment is recorded under a
 * wall-id-and-floor key, and a door or window is deducted only when its host wall and the band
 * found from its centre height form a recorded key. The private helpers read sizes from Revit
 * parameters in metres and fall back to fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item19Calculator : IItemCalculator
    {
        /// <summary>
        /// Level heights in metres. The constructor replaces null with a new ProjectLevels, so
        /// Calculate never has to test it.
        /// </summary>
        private ProjectLevels _levels;

        public Item19Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// totalQty is the sum of the positive segment areas and the negative opening areas, built
        /// up in the same loops that create the rows.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var wallRows = new List<EstimateRowModel>();
            var opRows = new List<EstimateRowModel>();

            // The document is taken from the first element only as an emptiness test: an empty
            // collector, or a first element with no document, returns no rows and a zero total.
            Document doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // Structure floors to analyze
            var floors = new List<FloorLevelInfo>();
            // The ground band runs from TopOfPlinth to SlabTop. Each later band starts at the top
            // of the last band added, so a skipped level is bridged: with FF absent, the SF band
            // runs from SlabTop to SecondFloorSlabTop.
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

            // Only Wall instances are taken; an in-place wall family in the walls category is left out.
            var walls = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls).OfType<Wall>().ToList();
            // Keys are "<wall id>_<floor name>" for every segment that produced a row. The opening
            // loop checks these keys to decide which hosts may be deducted.
            var wallInfoMap = new Dictionary<string, double>();

            foreach (var wall in walls)
            {
                // Walls thicker than 0.229 m are skipped, so a 0.115 m wall is counted and a 0.23
                // m wall is not. A wall whose thickness cannot be read is taken as 0.115 m and is
                // therefore counted.
                double thickness = GetWallThickness(wall);

                // Item 19 specifically < 230mm
                if (thickness > 0.229) continue;

                // The bounding box gives the wall's full vertical extent. A wall without one adds
                // nothing.
                var bbox = wall.get_BoundingBox(null);
                if (bbox == null) continue;

                double zMin = UnitUtils.ConvertFromInternalUnits(bbox.Min.Z, UnitTypeId.Meters);
                double zMax = UnitUtils.ConvertFromInternalUnits(bbox.Max.Z, UnitTypeId.Meters);

                // Split wall into floor segments
                foreach (var floor in floors)
                {
                    // Example: a wall from 0.45 m to 6.50 m, with GF at 0.45–3.45 and FF at
                    // 3.45–6.45, gives a 3.00 m GF segment and a 3.00 m FF segment. The 0.05 m
                    // above 6.45 is not more than 0.05, so it adds no row even if a Terrace band
                    // covers it.
                    double overlapBottom = Math.Max(zMin, floor.BottomZ);
                    double overlapTop = Math.Min(zMax, floor.TopZ);
                    double overlapHeight = overlapTop - overlapBottom;

                    if (overlapHeight > 0.05) // Ignore slivers less than 5cm
                    {
                        // The full wall length is applied to every band the wall crosses. A zero
                        // or negative length is replaced by 3.0 m.
                        double wallLen = GetWallLength(wall);
                        if (wallLen <= 0) wallLen = 3.0;

                        // Area is length times overlap height, e.g. 4.50 m × 3.00 m = 13.50 Sqm.
                        double qty = wallLen * overlapHeight;
                        totalQty += qty;
                        string floorAssignWallKey = $"{wall.Id}_{floor.Name}";
                        wallInfoMap[floorAssignWallKey] = thickness;

                        wallRows.Add(new EstimateRowModel
                        {
                            SNo = "",
                            ItemOfWork = $"   -> Half Brick Wall ({floor.Name}): {wall.Name} [ID: {wall.Id}]",
                            NosOfFlats = "1",
                            NosOfInstance = "1",
                            Length = wallLen.ToString("F2"),
                            Width = "",
                            HeightDepth = overlapHeight.ToString("F2"),
                            Qty = qty.ToString("F2"),
                            Unit = "Sqm",
                            Remarks = $"Split wall for {floor.Name} (Overlap from {overlapBottom:F2}m to {overlapTop:F2}m)."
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
                // Only hosted openings can be deducted. Unhosted doors or windows, and those
                // without a bounding box, are passed over.
                if (inst.Host != null)
                {
                    var instBbox = inst.get_BoundingBox(null);
                    if (instBbox == null) continue;
                    // The opening is placed by the midpoint of its bounding box. The band search
                    // widens each band by 0.5 m both ways and takes the first match in list order,
                    // so a centre at 3.70 m with GF top at 3.45 m falls in GF (3.70 ≤ 3.95) rather
                    // than FF.
                    double instCenterZ = UnitUtils.ConvertFromInternalUnits((instBbox.Min.Z + instBbox.Max.Z) / 2.0, UnitTypeId.Meters);

                    // Find which floor segment this opening belongs to
                    var activeFloor = floors.FirstOrDefault(f => instCenterZ >= f.BottomZ - 0.5 && instCenterZ <= f.TopZ + 0.5);
                    if (activeFloor != null)
                    {
                        string floorAssignWallKey = $"{inst.Host.Id}_{activeFloor.Name}";
                        // Nothing is deducted unless the host wall was counted in that same band.
                        // Openings in thick walls, or in walls that do not reach that band,
                        // therefore change nothing.
                        if (wallInfoMap.ContainsKey(floorAssignWallKey))
                        {
                            // Width and height try the named parameter, then the rough one, then
                            // fixed values of 1.0 m and 2.1 m. A parameter holding zero also falls
                            // through to the next choice.
                            double w = GetDimensionFromTypeOrInstance(inst, "Width");
                            if (w == 0) w = GetDimensionFromTypeOrInstance(inst, "Rough Width");
                            if (w == 0) w = 1.0;

                            double h = GetDimensionFromTypeOrInstance(inst, "Height");
                            if (h == 0) h = GetDimensionFromTypeOrInstance(inst, "Rough Height");
                            if (h == 0) h = 2.1;

                            // The deduction is the negated opening area, e.g. 0.90 m × 2.10 m
                            // gives -1.89 Sqm, taken once per opening.
                            double wBy = -1.0 * (w * h);
                            totalQty += wBy;
                            opRows.Add(new EstimateRowModel
                            {
                                SNo = "",
                                ItemOfWork = $"   -> Deduct {inst.Category.Name} ({activeFloor.Name}): {inst.Name} [ID: {inst.Id}]",
                                NosOfFlats = "-",
                                NosOfInstance = "1",
                                Length = w.ToString("F2"),
                                Width = "",
                                HeightDepth = h.ToString("F2"),
                                Qty = wBy.ToString("F2"),
                                Unit = "Sqm",
                                Remarks = $"Deducted from {activeFloor.Name} segment of wall [ID: {inst.Host.Id}]."
                            });
                        }
                    }
                }
            }

            // Deduction rows follow a separator row and appear only when wall rows exist. With no
            // counted segment, no opening can match a key, so the placeholder row stands alone.
            if (wallRows.Count > 0)
            {
                rows.AddRange(wallRows);
                if (opRows.Count > 0)
                {
                    rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> --- DEDUCTIONS ---", NosOfFlats = "-", NosOfInstance = "-", Length = "-", Width = "-", HeightDepth = "-", Qty = "-", Unit = "-", Remarks = "-" });
                    rows.AddRange(opRows);
                }
            }
            else
            {
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No <230mm brick walls found]", NosOfFlats = "-", NosOfInstance = "0", Length = "-", Width = "-", HeightDepth = "-", Qty = "0.00", Unit = "-", Remarks = "No elements detected." });
            }

            return rows;
        }

        /// <summary>
        /// Returns the value in metres from the family type first and the instance second, or 0
        /// when neither holds a value; callers read 0 as not found.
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
        /// Thickness is the compound structure's total width when the type has one. Otherwise it is
        /// a "Width" parameter on the type, then on the instance, else 0.115 m.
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
        /// One storey band in metres. Height is the absolute gap, so it stays positive even if TopZ
        /// lies below BottomZ.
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

/*
 * Estimates stone finish area for kitchen slabs and stairs, in square metres. Calculate builds the
 * same stacked floor bands as the plaster item. Any floor element whose bounding-box centre sits
 * more than 0 and at most 1.8 m above its matched band's bottom counts as a kitchen slab and adds
 * its computed area. Stairs add the first area parameter found on them. Each counted element
 * becomes one row, and a placeholder row is returned when nothing qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    public class Item24Calculator : IItemCalculator
    {
        private ProjectLevels _levels;

        public Item24Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        /// <summary>
        /// totalQty is the plain sum of slab and stair areas. An empty collector returns an empty
        /// list with no placeholder.
        /// </summary>
        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();

            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null)
                return rows;

            // GF runs from TopOfPlinth to SlabTop. Later bands chain from the last band added, and
            // levels of exactly -8888.0 or 0 are skipped.
            var floors = new List<FloorLevelInfo>
            {
                new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop }
            };
            var prevZ = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888.0 && _levels.FirstFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = prevZ, TopZ = _levels.FirstFloorSlabTop });
                prevZ = _levels.FirstFloorSlabTop;
            }
            if (_levels.SecondFloorSlabTop != -8888.0 && _levels.SecondFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = prevZ, TopZ = _levels.SecondFloorSlabTop });
                prevZ = _levels.SecondFloorSlabTop;
            }
            if (_levels.ThirdFloorSlabTop != -8888.0 && _levels.ThirdFloorSlabTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = prevZ, TopZ = _levels.ThirdFloorSlabTop });
                prevZ = _levels.ThirdFloorSlabTop;
            }
            if (_levels.TerraceRoofTop != -8888.0 && _levels.TerraceRoofTop != 0)
            {
                floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = prevZ, TopZ = _levels.TerraceRoofTop });
            }

            // 1. Extract Kitchen Slabs (Floor category elements within counter height above the floor bottom)
            var floorsList = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
                                     .OfType<Floor>().ToList();

            foreach (var floor in floorsList)
            {
                // To identify Kitchen Counter/Slab top, we check elevation or high-level slab height
                var bbox = floor.get_BoundingBox(null);
                if (bbox == null) continue;

                // The centre of the slab's bounding box, in metres, decides both the band and the
                // height test.
                double slabZ = UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);

                // Because of the overlapping ±0.5 m tolerances, a centre near a boundary goes to
                // the lower band, the first match FirstOrDefault returns.
                var targetFloor = floors.FirstOrDefault(f => slabZ >= f.BottomZ - 0.5 && slabZ <= f.TopZ + 0.5);
                if (targetFloor == null) continue;

                // Kitchen counters are typically 0.85m above the floor slab base or at the slab top
                double heightDiff = slabZ - targetFloor.BottomZ;
                // With GF 0.45–3.45, a slab centred at 1.30 gives 0.85 and counts. One centred at
                // 3.40 also matches GF first and gives 2.95, so it is skipped. One centred below
                // 0.45 gives a negative difference and is skipped.
                if (heightDiff <= 0 || heightDiff > 1.8) continue;

                double area = GetFloorArea(floor);

                totalQty += area;

                // The area goes into both Length and Qty; the other dimensions stay blank.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Kitchen Counter / Slab Top (Kota Stone) ({targetFloor.Name}): {floor.Name} [ID: {floor.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = area.ToString("F2"),
                    Width = "",
                    HeightDepth = "",
                    Qty = area.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Kitchen slab surface at {heightDiff:F2}m height from {targetFloor.Name} bottom."
                });
            }

            // 2. Extract Stairs (treads, risers and landings)
            var stairs = collector.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Stairs).ToList();
            foreach (var stair in stairs)
            {
                // A stair with no usable area parameter returns 0 and adds neither a row nor any
                // quantity.
                double stairArea = GetStairAreaParameter(stair);
                if (stairArea > 0)
                {
                    totalQty += stairArea;

                    rows.Add(new EstimateRowModel
                    {
                        SNo = "",
                        ItemOfWork = $"   -> Stair Finish (Treads/Risers/Landing): {stair.Name} [ID: {stair.Id}]",
                        NosOfFlats = "1",
                        NosOfInstance = "1",
                        Length = stairArea.ToString("F2"),
                        Width = "",
                        HeightDepth = "",
                        Qty = stairArea.ToString("F2"),
                        Unit = "Sqm",
                        Remarks = "Calculated from stair parameters (Tread/Riser/Landing)."
                    });
                }
            }

            // The placeholder with Qty 0.00 appears only when neither slabs nor stairs produced a
            // row; totalQty is then 0.
            if (rows.Count == 0)
            {
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = "   -> [No Kitchen slabs or stairs found for Item 24]",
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
        /// Area in square metres from the computed host area, then from a parameter named 'Area'.
        /// Returns 2.0 sqm when the chosen parameter is missing or has no value.
        /// </summary>
        private double GetFloorArea(Floor floor)
        {
            var param = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED) ?? floor.LookupParameter("Area");
            if (param != null && param.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(param.AsDouble(), UnitTypeId.SquareMeters);
            }
            return 2.0;
        }

        private double GetStairAreaParameter(Element stair)
        {
            // The ?? chain picks the first parameter that exists by name. If that one has no
            // value, the method returns 0.0 without trying the later names.
            var areaParam = stair.LookupParameter("Actual Total Surface Area") ?? stair.LookupParameter("Area") ?? stair.LookupParameter("Surface Area");
            if (areaParam != null && areaParam.HasValue)
            {
                return UnitUtils.ConvertFromInternalUnits(areaParam.AsDouble(), UnitTypeId.SquareMeters);
            }
            return 0.0;
        }

        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }
}

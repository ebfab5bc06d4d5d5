/*
 * Turns door and window family instances from a Revit element list into estimate rows for items 33
 * to 41, with one calculator class per item behind IItemCalculator. Most calculators filter the
 * list by category and emit one row per matching instance with a per-item quantity. They add those
 * quantities into totalQty and append a zero-quantity placeholder row when nothing matched. Items
 * 33 and 39 also assign each opening to a floor band built from ProjectLevels, using the height of
 * its bounding box. Item 39 measures glazing area from size parameters, item 41 scales bolts by a
 * pane count, and item 38 ignores its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitEstimate.Models;

namespace RevitEstimate.Calculators
{
    /// <summary>
    /// Counts hold fast lugs at a fixed 4 per door or window and labels each row with the floor the
    /// opening sits on.
    /// </summary>
    public class Item33Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item33Calculator(ProjectLevels levels = null)
        {
            // A missing ProjectLevels is replaced by a default instance, so the level fields read
            // below are never dereferenced on null.
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            // The document is taken from the first element only to detect an empty list; an empty
            // collector returns no rows at all, so the placeholder row further down is not added
            // in that case.
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // Builds contiguous floor bands: each kept level's bottom is the previous kept top,
            // held in current. A level equal to -8888 or 0 is skipped, and the next kept level
            // then stretches down to the last kept top. Example: SlabTop 3.2 with
            // SecondFloorSlabTop 6.4 and FirstFloorSlabTop 0 gives GF up to 3.2 and SF from 3.2 to
            // 6.4. The terrace band does not advance current because nothing follows it.
            var floors = new List<FloorLevelInfo>();
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double current = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = current, TopZ = _levels.FirstFloorSlabTop }); current = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = current, TopZ = _levels.SecondFloorSlabTop }); current = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = current, TopZ = _levels.ThirdFloorSlabTop }); current = _levels.ThirdFloorSlabTop; }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0) { floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = current, TopZ = _levels.TerraceRoofTop }); }

            // Doors and windows are both counted here, unlike item 40, which counts windows alone.
            var windows = collector
                .Where(e => e is FamilyInstance && e.Category != null &&
                           (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors ||
                            e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows))
                .Cast<FamilyInstance>()
                .ToList();

            foreach (var win in windows)
            {
                var bbox = win.get_BoundingBox(null);
                // Instances without a bounding box are skipped entirely, so they add neither a row
                // nor quantity.
                if (bbox == null) continue;
                // The midpoint of the box is converted from Revit internal units to meters before
                // being compared with the level values, so those values must also be in meters for
                // the band match to work.
                double openingZ = UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
                // Each band is widened by 0.5 m on both sides, so neighbouring bands overlap and
                // the first match, which is the lower floor, wins. Example: with FF 3.2 to 6.4 and
                // SF 6.4 to 9.6, an opening at 6.7 m falls inside both widened bands and is
                // labelled FF. An opening outside every band falls back to GF, the first entry,
                // which always exists.
                var floor = floors.FirstOrDefault(f => openingZ >= f.BottomZ - 0.5 && openingZ <= f.TopZ + 0.5) ?? floors.First();

                double qtyPerWin = 4.0; // 4 Nos per window and per D/F
                totalQty += qtyPerWin;
                
                string catName = win.Category.Name;
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Hold Fast for {catName} ({floor.Name}): {win.Name} [ID: {win.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "4",
                    Length = "-", Width = "-", HeightDepth = "-",
                    Qty = qtyPerWin.ToString("F2"), Unit = "Nos",
                    Remarks = $"4 hold fast lugs per {catName.ToLower()} frame."
                });
            }

            if (rows.Count == 0)
            {
                // This placeholder is reached only when elements were supplied but none were doors
                // or windows with a bounding box.
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Doors or Windows found for Item 33 Hold Fast]", NosOfFlats = "-", NosOfInstance = "0", Length = "-", Width = "-", HeightDepth = "-", Qty = "0.00", Unit = "Nos", Remarks = "No elements detected." });
            }
            return rows;
        }

        /// <summary>
        /// A named height range in meters used only to label rows; it has no effect on quantities.
        /// </summary>
        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }

    /// <summary>
    /// Two tower bolts per door; elements of any other category are ignored.
    /// </summary>
    public class Item34Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item34Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var doors = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors).Cast<FamilyInstance>().ToList();
            foreach (var fi in doors)
            {
                double qty = 2.0; // 2 Nos per door
                totalQty += qty;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> M.S. Tower Bolts for Door: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = "2", Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = "2 tower bolts per door." });
            }
            // Unlike item 33, the placeholder leaves the dimension and count fields unset.
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Doors found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }
    }

    /// <summary>
    /// Two handles per door, one on each side, with the same filtering and empty-list handling as
    /// item 34.
    /// </summary>
    public class Item35Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item35Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var doors = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors).Cast<FamilyInstance>().ToList();
            foreach (var fi in doors)
            {
                double qty = 2.0; // 2 Nos per door
                totalQty += qty;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> Door Handles for Door: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = "2", Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = "2 handles (both sides) per door." });
            }
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Doors found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }
    }

    /// <summary>
    /// One knob set per door; the structure is otherwise identical to items 34 and 35.
    /// </summary>
    public class Item36Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item36Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var doors = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors).Cast<FamilyInstance>().ToList();
            foreach (var fi in doors)
            {
                double qty = 1.0;
                totalQty += qty;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> Door Knob and Handle (Belan) for Door: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = "1", Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = "1 knob/belan set per door." });
            }
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Doors found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }
    }

    /// <summary>
    /// One stopper per door; totalQty equals the number of doors found.
    /// </summary>
    public class Item37Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item37Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var doors = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors).Cast<FamilyInstance>().ToList();
            foreach (var fi in doors)
            {
                double qty = 1.0;
                totalQty += qty;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> Door Stopper for Door: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = "1", Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = "1 door stopper per door." });
            }
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Doors found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }
    }

    /// <summary>
    /// Always returns a single zero-quantity row whatever the input, so totalQty stays 0 and the
    /// collector is never read.
    /// </summary>
    public class Item38Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item38Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> Hold fast lugs / dash fasteners (Paid separately / Included in Item 31)", NosOfFlats = "-", NosOfInstance = "-", Length = "-", Width = "-", HeightDepth = "-", Qty = "0.00", Unit = "Nos", Remarks = "Included in item 31" });
            return rows;
        }
    }

    /// <summary>
    /// Prices fire resistant glazing by area for every door and window, in square meters, with rows
    /// labelled by floor in the same way as item 33.
    /// </summary>
    public class Item39Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item39Calculator(ProjectLevels levels = null)
        {
            _levels = levels ?? new ProjectLevels();
        }

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var doc = collector.FirstOrDefault()?.Document;
            if (doc == null) return rows;

            // The floor bands and their -8888 or 0 skip rule repeat item 33, so a change to one
            // calculator's banding should be mirrored in the other.
            var floors = new List<FloorLevelInfo>();
            floors.Add(new FloorLevelInfo { Name = "GF", BottomZ = _levels.TopOfPlinth, TopZ = _levels.SlabTop });
            double current = _levels.SlabTop;
            if (_levels.FirstFloorSlabTop != -8888 && _levels.FirstFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "FF", BottomZ = current, TopZ = _levels.FirstFloorSlabTop }); current = _levels.FirstFloorSlabTop; }
            if (_levels.SecondFloorSlabTop != -8888 && _levels.SecondFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "SF", BottomZ = current, TopZ = _levels.SecondFloorSlabTop }); current = _levels.SecondFloorSlabTop; }
            if (_levels.ThirdFloorSlabTop != -8888 && _levels.ThirdFloorSlabTop != 0) { floors.Add(new FloorLevelInfo { Name = "TF", BottomZ = current, TopZ = _levels.ThirdFloorSlabTop }); current = _levels.ThirdFloorSlabTop; }
            if (_levels.TerraceRoofTop != -8888 && _levels.TerraceRoofTop != 0) { floors.Add(new FloorLevelInfo { Name = "Terrace", BottomZ = current, TopZ = _levels.TerraceRoofTop }); }

            var windows = collector
                .Where(e => e is FamilyInstance && e.Category != null &&
                           (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows ||
                            e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors))
                .Cast<FamilyInstance>()
                .ToList();

            foreach (var win in windows)
            {
                var bbox = win.get_BoundingBox(null);
                if (bbox == null) continue;
                double openingZ = UnitUtils.ConvertFromInternalUnits((bbox.Min.Z + bbox.Max.Z) / 2.0, UnitTypeId.Meters);
                var floor = floors.FirstOrDefault(f => openingZ >= f.BottomZ - 0.5 && openingZ <= f.TopZ + 0.5) ?? floors.First();

                // Width is tried first, then Rough Width, then a fixed 1.0 m. Because the helper
                // returns 0 for a missing parameter, a parameter truly set to 0 also falls through
                // to the next option.
                double width = GetDimensionFromTypeOrInstance(win, "Width");
                if (width == 0) width = GetDimensionFromTypeOrInstance(win, "Rough Width");
                if (width == 0) width = 1.0;

                // Height uses the same fallback chain, ending at a fixed 1.5 m.
                double height = GetDimensionFromTypeOrInstance(win, "Height");
                if (height == 0) height = GetDimensionFromTypeOrInstance(win, "Rough Height");
                if (height == 0) height = 1.5;

                // Example: a window with Width 0.9 m and Height 2.1 m gives 0.9 × 2.1 = 1.89 Sqm.
                // With neither size parameter present, the defaults give 1.0 × 1.5 = 1.50 Sqm.
                double qty = width * height;
                totalQty += qty;

                string catName = win.Category.Name;
                // The row puts the width in the Length column and leaves Width blank, so Length ×
                // HeightDepth reads as the area in Qty.
                rows.Add(new EstimateRowModel
                {
                    SNo = "",
                    ItemOfWork = $"   -> Fire Resistant Glazing ({catName}) ({floor.Name}): {win.Name} [ID: {win.Id}]",
                    NosOfFlats = "1",
                    NosOfInstance = "1",
                    Length = width.ToString("F2"),
                    Width = "",
                    HeightDepth = height.ToString("F2"),
                    Qty = qty.ToString("F2"),
                    Unit = "Sqm",
                    Remarks = $"Fire resistant glazing (EW60/EI20) with 1.6mm GI beading. Area: {width:F2}m x {height:F2}m."
                });
            }

            if (rows.Count == 0)
            {
                // This placeholder uses "-" as its unit rather than Sqm, and like item 33 it is
                // skipped when the collector is empty.
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows or Glazed openings found for Item 39]", NosOfFlats = "-", NosOfInstance = "0", Length = "-", Width = "-", HeightDepth = "-", Qty = "0.00", Unit = "-", Remarks = "No elements detected." });
            }

            return rows;
        }

        /// <summary>
        /// Reads a length parameter in meters. The type (Symbol) is checked before the instance, so
        /// a value on the family type wins over one on the instance, and 0 is returned when neither
        /// has a value.
        /// </summary>
        private double GetDimensionFromTypeOrInstance(FamilyInstance inst, string paramName)
        {
            if (inst.Symbol != null)
            {
                Parameter pType = inst.Symbol.LookupParameter(paramName);
                if (pType != null && pType.HasValue)
                    return UnitUtils.ConvertFromInternalUnits(pType.AsDouble(), UnitTypeId.Meters);
            }
            Parameter pInst = inst.LookupParameter(paramName);
            if (pInst != null && pInst.HasValue)
                return UnitUtils.ConvertFromInternalUnits(pInst.AsDouble(), UnitTypeId.Meters);
            return 0;
        }

        private class FloorLevelInfo
        {
            public string Name { get; set; }
            public double BottomZ { get; set; }
            public double TopZ { get; set; }
        }
    }

    /// <summary>
    /// Four hold fast lugs per window only; doors are not included here.
    /// </summary>
    public class Item40Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item40Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var windows = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows).Cast<FamilyInstance>().ToList();
            foreach (var fi in windows)
            {
                double qty = 4.0; // 4 Nos per window
                totalQty += qty;
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> Hold Fast for Window: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = "4", Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = "4 hold fast lugs per window frame." });
            }
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }
    }

    /// <summary>
    /// Counts window tower bolts at two per partition, with the partition count read from the
    /// window's parameters.
    /// </summary>
    public class Item41Calculator : IItemCalculator
    {
        private ProjectLevels _levels;
        public Item41Calculator(ProjectLevels levels = null) => _levels = levels ?? new ProjectLevels();

        public List<EstimateRowModel> Calculate(List<Element> collector, out double totalQty)
        {
            totalQty = 0;
            var rows = new List<EstimateRowModel>();
            var windows = collector.Where(e => e is FamilyInstance && e.Category != null && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows).Cast<FamilyInstance>().ToList();
            foreach (var fi in windows)
            {
                // Example: a window whose Panes parameter is 3 yields 3 × 2 = 6 bolts. A window
                // with no matching parameter counts as one partition and gets 2 bolts.
                int partitions = GetPartitionCount(fi);
                double qty = partitions * 2.0;
                totalQty += qty;
                // NosOfInstance shows the bolt count without decimals, while Qty shows it with two
                // decimals.
                rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = $"   -> M.S. Tower Bolts for Window: {fi.Name} [ID: {fi.Id}]", NosOfFlats = "1", NosOfInstance = qty.ToString(), Length = "-", Width = "-", HeightDepth = "-", Qty = qty.ToString("F2"), Unit = "Nos", Remarks = $"Based on {partitions} partition(s) (2 bolts per partition)." });
            }
            if (rows.Count == 0) rows.Add(new EstimateRowModel { SNo = "", ItemOfWork = "   -> [No Windows found]", Qty = "0.00", Unit = "Nos" });
            return rows;
        }

        /// <summary>
        /// Tries each candidate parameter name in order and returns the first positive integer
        /// found.
        /// </summary>
        private int GetPartitionCount(FamilyInstance win)
        {
            string[] params_ = { "Panes", "Lights", "Sashes", "Panels", "Number of Panes", "No. of Panes", "Partitions" };
            foreach (string p in params_)
            {
                // Unlike item 39's helper, this one checks the instance before the type, so an
                // instance value wins here.
                Parameter param = win.LookupParameter(p) ?? (win.Symbol != null ? win.Symbol.LookupParameter(p) : null);
                if (param != null && param.HasValue)
                {
                    int val = param.AsInteger();
                    // Zero or negative values are passed over, so the search continues with the
                    // next name instead of returning them.
                    if (val > 0) return val;
                }
            }
            return 1; // Default to 1 partition if not found
        }
    }
}

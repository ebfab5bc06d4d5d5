/*
 * Data types for the plumbing module: per-room fixture counts with derived fitting counts, fixture
 * heights, priced estimate lines, quantities taken from the model, and pipe material and diameter
 * choices. Only RoomFixtureData and DsrEstimateItem compute values; the others are plain property
 * bags.
 */
namespace RevitEstimate.PlumbingModule
{
    public class RoomFixtureData
    {
        public string LevelName { get; set; }
        public int FlatNumber { get; set; }
        /// <summary>
        /// For FlatNumber 2 and LevelName "Level 1" this reads "Flat - 2 (Level 1)".
        /// </summary>
        public string FlatHeader => $"Flat - {FlatNumber} ({LevelName})";

        public string RoomTag { get; set; }
        public string RoomName { get; set; }
        public string ZoneType { get; set; }
        public int SortOrder { get; set; }

        /// <summary>
        /// A flat starts enabled while a room starts inactive, so the Auto quantities stay zero
        /// until IsRoomActive is set.
        /// </summary>
        public bool IsFlatEnabled { get; set; } = true;
        public bool IsRoomActive { get; set; }

        public double FloorElevation { get; set; }
        public double RoomPerimeter { get; set; }
        public double RoomArea { get; set; }
        public double TankElevation { get; set; }
        /// <summary>
        /// Always 2.1 above FloorElevation, so a floor at 3.15 gives 5.25.
        /// </summary>
        public double LintelElevation => FloorElevation + 2.1;
        public double RoomCenterX { get; set; }
        public double RoomCenterY { get; set; }

        public int WashBasinQty { get; set; }
        public int HealthFaucetQty { get; set; }
        public int GeyserQty { get; set; }
        public int KitchenSinkQty { get; set; }
        public int ShowerQty { get; set; }
        public int WaterClosetQty { get; set; }
        public int WashingMachineQty { get; set; }
        public int UrinalQty { get; set; }
        public int WaterPurifierQty { get; set; }
        public int WaterCoolerQty { get; set; }

        // Auto-calculated quantities for active rooms in enabled flats
        public int AutoAngleCockQty => (IsFlatEnabled && IsRoomActive) ? (WashBasinQty * 2) + (GeyserQty * 2) + HealthFaucetQty + WaterClosetQty : 0;
        /// <summary>
        /// With one basin, one geyser, one faucet and one WC, the angle cock count above is 2 + 2 +
        /// 1 + 1 = 6. This count adds kitchen sinks and showers, so one of each gives 2.
        /// </summary>
        public int AutoLongBodyQty => (IsFlatEnabled && IsRoomActive) ? (KitchenSinkQty + ShowerQty) : 0;
        /// <summary>
        /// Bib cocks follow washing machines only, and bottle traps come at one per wash basin.
        /// </summary>
        public int AutoBibCockQty => (IsFlatEnabled && IsRoomActive) ? WashingMachineQty : 0;
        public int AutoBottleTrapQty => (IsFlatEnabled && IsRoomActive) ? WashBasinQty : 0;
    }

    public class FixtureConfig
    {
        public string FixtureName { get; set; }
        /// <summary>
        /// Pairs a fixture name with a height as a plain double; no unit is set here.
        /// </summary>
        public double HeightFromFFL { get; set; }
    }

    public class DsrEstimateItem
    {
        public string CategoryGroup { get; set; }
        public string SrNo { get; set; }
        public string DsrCode { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double Qty { get; set; }
        public double Rate { get; set; }
        /// <summary>
        /// Amount is recomputed on each read, so changing Qty or Rate updates it; for example, 2.5
        /// at a rate of 400 gives 1000.
        /// </summary>
        public double Amount => Qty * Rate;
        public string Remark { get; set; }
    }

    /// <summary>
    /// One quantity row keyed by category, family, type, system and level, with its own unit text.
    /// </summary>
    public class BimElementQuantity
    {
        public string Category { get; set; }
        public string FamilyName { get; set; }
        public string TypeName { get; set; }
        public string SystemType { get; set; }
        public double Quantity { get; set; }
        public string Unit { get; set; }
        public string Level { get; set; }
    }

    /// <summary>
    /// Stores six strings for each of the WS, San, WW and RW prefixes: a material and a diameter
    /// for each of the Dist, Branch and Main entries, all kept as text.
    /// </summary>
    public class PipeSelectionConfig
    {
        public string WS_DistMat { get; set; }
        public string WS_DistDia { get; set; }
        public string WS_BranchMat { get; set; }
        public string WS_BranchDia { get; set; }
        public string WS_MainMat { get; set; }
        public string WS_MainDia { get; set; }

        public string San_DistMat { get; set; }
        public string San_DistDia { get; set; }
        public string San_BranchMat { get; set; }
        public string San_BranchDia { get; set; }
        public string San_MainMat { get; set; }
        public string San_MainDia { get; set; }

        public string WW_DistMat { get; set; }
        public string WW_DistDia { get; set; }
        public string WW_BranchMat { get; set; }
        public string WW_BranchDia { get; set; }
        public string WW_MainMat { get; set; }
        public string WW_MainDia { get; set; }

        public string RW_DistMat { get; set; }
        public string RW_DistDia { get; set; }
        public string RW_BranchMat { get; set; }
        public string RW_BranchDia { get; set; }
        public string RW_MainMat { get; set; }
        public string RW_MainDia { get; set; }
    }
}

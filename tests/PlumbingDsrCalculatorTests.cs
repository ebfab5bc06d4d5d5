/*
 * Checks PlumbingDsrCalculator.GenerateEstimate against three sample rooms and a pipe choice. It
 * covers serial numbers, fixture and pipe quantities, rates and amounts, the non-schedule fallback
 * for a pipe missing from the rate table, a tank level with the lintel, and the rain water outlets
 * billed when no room is given. SampleRooms is also read by the Excel exporter test.
 */
using System.Collections.Generic;
using System.Linq;
using RevitEstimate.PlumbingModule;
using Xunit;

namespace RevitEstimate.Tests
{
    public class PlumbingDsrCalculatorTests
    {
        /// <summary>
        /// A toilet and a balcony of flat 1 on the ground floor, and a powder room of flat 2 at 3 m.
        /// </summary>
        internal static List<RoomFixtureData> SampleRooms() => new List<RoomFixtureData>
        {
            new RoomFixtureData { RoomName = "Toilet", ZoneType = "Wet Room", FlatNumber = 1, LevelName = "GF", FloorElevation = 0, TankElevation = 9, RoomPerimeter = 10, RoomArea = 40, IsRoomActive = true, WashBasinQty = 1, WaterClosetQty = 1, HealthFaucetQty = 1, ShowerQty = 1, GeyserQty = 1 },
            new RoomFixtureData { RoomName = "Balcony", ZoneType = "Semi-Wet / Open", FlatNumber = 1, LevelName = "GF", FloorElevation = 0, TankElevation = 9, RoomPerimeter = 8, RoomArea = 40, RoomCenterX = 3, RoomCenterY = 4, IsRoomActive = true, WashingMachineQty = 1 },
            new RoomFixtureData { RoomName = "Powder Room", ZoneType = "Wet Room", FlatNumber = 2, LevelName = "FF", FloorElevation = 3, TankElevation = 9, RoomPerimeter = 6, RoomArea = 250, RoomCenterX = 20, IsRoomActive = true, WashBasinQty = 1, WaterClosetQty = 1 }
        };

        /// <summary>
        /// Sets a material and diameter for each service; only the distribution material can be
        /// changed, so a test can pick one that has no rate.
        /// </summary>
        private static PipeSelectionConfig Pipes(string distMat = "CPVC") => new PipeSelectionConfig
        {
            WS_DistMat = distMat, WS_DistDia = "15 mm",
            WS_BranchMat = "CPVC", WS_BranchDia = "25 mm",
            WS_MainMat = "GI", WS_MainDia = "50 mm",
            San_MainMat = "uPVC SWR", San_MainDia = "110 mm", San_BranchMat = "uPVC SWR", San_BranchDia = "75 mm",
            WW_MainMat = "uPVC SWR", WW_MainDia = "110 mm", WW_BranchMat = "uPVC SWR", WW_BranchDia = "75 mm",
            RW_MainMat = "uPVC SWR", RW_MainDia = "110 mm", RW_BranchMat = "uPVC SWR", RW_BranchDia = "75 mm"
        };

        /// <summary>
        /// Finds the single item with that serial number; Single throws if none or several match.
        /// </summary>
        private static DsrEstimateItem Item(List<DsrEstimateItem> items, string srNo) => items.Single(i => i.SrNo == srNo);

        [Fact]
        public void GenerateEstimate_PricesFixturesAndPipesOfTheRoomsHandedIn()
        {
            var items = PlumbingDsrCalculator.GenerateEstimate(SampleRooms(), Pipes());

            // Here the list holds 44 items numbered 1 to 44 in order.
            Assert.Equal(Enumerable.Range(1, 44).Select(n => n.ToString()), items.Select(i => i.SrNo));
            // Two WCs, two basins of which one is in the powder room, 6 + 3 angle valves, two tanks.
            Assert.Equal(29998.30, Item(items, "3").Amount, 2);
            Assert.Equal(1, Item(items, "8").Qty);
            Assert.Equal(1, Item(items, "9").Qty);
            Assert.Equal(9, Item(items, "14").Qty);
            Assert.Equal(22000, Item(items, "27").Amount, 2);
            // Distribution: 4.0 + 3.32 in the toilet, 1.6 in the balcony, 2.4 + 1.5 in the powder room.
            Assert.Equal("18.7.1", Item(items, "28").DsrCode);
            Assert.Equal(12.82, Item(items, "28").Qty, 6);
            // The amount is the quantity times the rate of 275.00.
            Assert.Equal(12.82 * 275.00, Item(items, "28").Amount, 6);
            Assert.Equal(7.5, Item(items, "29").Qty, 6);
            Assert.Equal(17.7, Item(items, "30").Qty, 6);
            Assert.Equal(1048.35, Item(items, "30").Rate);
            // Soil stacks: 1.0 minimum on the plinth floor and 3.0 from the first floor.
            Assert.Equal(4.0, Item(items, "31").Qty, 6);
            Assert.Equal(8.0, Item(items, "32").Qty, 6);
            // Waste: two wet rooms and the balcony 5 m from the toilet, billed 6.0.
            Assert.Equal(3, Item(items, "36").Qty);
            Assert.Equal(11.0, Item(items, "38").Qty, 6);
            // Rain water: 3 pipes for the 250 top floor, 1 main for the 80 below, 3.0 minimum drop.
            Assert.Equal(3.0, Item(items, "42").Qty, 6);
            Assert.Equal(9.0, Item(items, "43").Qty, 6);
            // Eight outlets here, against 14 when no room is given.
            Assert.Equal(8, Item(items, "44").Qty);
        }

        [Fact]
        public void GenerateEstimate_BillsAPipeNotInTheTableAsNonScheduleAt450()
        {
            // PPR has no rate for distribution pipes, so item 28 falls back to a non-schedule item
            // whose description is built from the material and diameter.
            var item = Item(PlumbingDsrCalculator.GenerateEstimate(SampleRooms(), Pipes("PPR")), "28");

            Assert.Equal("NSR", item.DsrCode);
            Assert.Equal(450.00, item.Rate);
            Assert.Equal("Providing PPR pipes (15 mm)", item.Description);
        }

        [Fact]
        public void GenerateEstimate_BillsATankLevelWithTheLintelAs3m()
        {
            // SampleRooms builds new rooms on each call, so changing this one does not touch the
            // other tests.
            var room = SampleRooms()[0];
            room.TankElevation = room.LintelElevation;

            // Only the changed toilet is priced, and item 30 then comes to exactly 3.0 with no
            // tolerance.
            Assert.Equal(3.0, Item(PlumbingDsrCalculator.GenerateEstimate(new List<RoomFixtureData> { room }, Pipes()), "30").Qty);
        }

        [Fact]
        public void GenerateEstimate_WithNoRoomsBillsOnlyTheDefaultRainWaterOutlets()
        {
            // An empty room list still gives item 44 a quantity of 14, while every other item
            // stays at zero.
            var items = PlumbingDsrCalculator.GenerateEstimate(new List<RoomFixtureData>(), Pipes());

            Assert.Equal(14, Item(items, "44").Qty);
            Assert.All(items.Where(i => i.SrNo != "44"), i => Assert.Equal(0, i.Qty));
        }
    }
}

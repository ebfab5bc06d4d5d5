/*
 * Feeds hand-built rooms to ElectricalDsrCalculator.GenerateEstimate and checks the item list it
 * returns: which rooms are counted, the quantity and amount of chosen DSR codes, the order of
 * filled and empty items, and the board code picked for a flat's room count.
 */
using System.Collections.Generic;
using System.Linq;
using RevitEstimate.ElectricalModule;
using Xunit;

namespace RevitEstimate.Tests
{
    public class ElectricalDsrCalculatorTests
    {
        /// <summary>
        /// Builds one room of the given flat that is counted by default; every fixture count not
        /// named stays at zero.
        /// </summary>
        private static RoomElectricalData Room(int flat, int lightPoints, int fans = 0, int wallFans = 0, int sockets = 0, int kitchenSockets = 0, int powerSockets = 0, bool active = true, bool flatEnabled = true) => new RoomElectricalData
        {
            FlatNumber = flat, IsRoomActive = active, IsFlatEnabled = flatEnabled, LightPointQty = lightPoints, CeilingFanQty = fans,
            WallFanQty = wallFans, General5PinSocketQty = sockets, KitchenCounterSocketQty = kitchenSockets, HeavyPowerSocketQty = powerSockets
        };

        /// <summary>
        /// Single throws when the code is missing or listed twice, so each lookup also checks the
        /// code appears once.
        /// </summary>
        private static double Qty(List<ElectricalDsrItem> items, string code) => items.Single(i => i.DsrCode == code).Qty;

        [Fact]
        public void GenerateEstimate_PricesActiveRoomsOfEnabledFlats()
        {
            // Only the first three rooms count: the fourth is inactive and the fifth's flat is
            // disabled, so their 10 light points and 5 fans are left out.
            var rooms = new List<RoomElectricalData>
            {
                Room(1, 4, fans: 1, sockets: 3),
                Room(1, 3, fans: 1, sockets: 2, powerSockets: 1),
                Room(2, 2, wallFans: 1, sockets: 1, kitchenSockets: 2, powerSockets: 1),
                Room(1, 10, fans: 5, active: false),
                Room(3, 10, fans: 5, flatEnabled: false)
            };

            var items = ElectricalDsrCalculator.GenerateEstimate(rooms, 3.0);

            Assert.Equal(12, Qty(items, "1.10.3"));
            Assert.Equal(22.5, Qty(items, "1.14.1"));
            Assert.Equal(52, Qty(items, "1.14.2"));
            Assert.Equal(24, Qty(items, "1.14.3"));
            // 9 light points: 60% battens rounded down, the rest down lighters.
            Assert.Equal(5, Qty(items, "8.11.1"));
            Assert.Equal(4, Qty(items, "8.3.2"));
            // Flat 1 has two counted rooms and flat 2 has one, so each flat gets the smallest
            // board.
            Assert.Equal(2, Qty(items, "2.3.1"));
            Assert.Equal(3, Qty(items, "2.10.1"));
            Assert.Equal(2, Qty(items, "2.10.3"));
            Assert.Equal(20, Qty(items, "5.9"));
            Assert.Equal(101038.80, items.Sum(i => i.Amount), 2);
            // The 18 filled items come first, by group, then serial numbers follow the order.
            Assert.All(items.Take(18), i => Assert.True(i.Qty > 0));
            Assert.All(items.Skip(18), i => Assert.Equal(0, i.Qty));
            Assert.Equal("2.3.1", items[0].DsrCode);
            // Serial numbers are strings counting from 1 over the whole list, empty items
            // included.
            Assert.Equal(Enumerable.Range(1, items.Count).Select(n => n.ToString()), items.Select(i => i.SrNo));
        }

        [Theory]
        [InlineData(3, "2.3.1")]
        [InlineData(5, "2.3.2")]
        [InlineData(9, "2.3.3")]
        [InlineData(10, "2.3.4")]
        public void GenerateEstimate_SizesEachFlatsBoardByItsRoomsPlusThreeSpares(int roomCount, string boardCode)
        {
            var rooms = Enumerable.Range(0, roomCount).Select(_ => Room(1, 1)).ToList();

            var items = ElectricalDsrCalculator.GenerateEstimate(rooms, 3.0);

            // Only one code of the 2.3 group may be filled, and with a single flat its quantity is
            // 1.
            Assert.Equal(new[] { boardCode }, items.Where(i => i.DsrCode.StartsWith("2.3.") && i.Qty > 0).Select(i => i.DsrCode));
            Assert.Equal(1, Qty(items, boardCode));
        }
    }
}

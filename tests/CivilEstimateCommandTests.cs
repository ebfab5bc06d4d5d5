using System.Linq;
using Autodesk.Revit.DB;
using HostExample;
using RevitEstimate.Commands;
using Xunit;

namespace RevitEstimate.Tests
{
    public class CivilEstimateCommandTests
    {
        [Fact]
        public void BuildRows_GivesEachItemInOrderWithItsTotalFollowedByItsRows()
        {
            var rows = CivilEstimateCommand.BuildRows(SampleModel.Build());

            var headings = rows.Where(r => !string.IsNullOrEmpty(r.SNo)).ToList();
            Assert.Equal(Enumerable.Range(1, 57).Select(n => n.ToString()), headings.Select(r => r.SNo));
            Assert.Equal("Item 1", rows[0].ItemOfWork);
            foreach (var heading in headings.Take(56))
            {
                var firstRow = rows[rows.IndexOf(heading) + 1];
                Assert.True(string.IsNullOrEmpty(firstRow.SNo));
                Assert.Equal(firstRow.Unit, heading.Unit);
            }
            // The 10 m brick wall over the 2.1 m from foundation bottom to plinth top.
            Assert.Equal("4.83", headings[7].Qty);
            // The walls span 10 m by 4.1725 m, plus 5 m each way.
            Assert.Equal("137.59", headings[10].Qty);
            // Rooms of 4 x 3, 3 x 3 and 2 x 2 m.
            Assert.Equal("25.00", headings[11].Qty);
            // Four hold fasts for the door and four for the window.
            Assert.Equal("8.00", headings[32].Qty);
        }
    }
}

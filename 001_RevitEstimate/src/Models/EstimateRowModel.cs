/*
 * Plain data holders. EstimateItemMapping ties an item of work to a Revit category, family and
 * type, and EstimateRowModel keeps one report row with every column, quantities included, stored
 * as text.
 */
namespace RevitEstimate.Models
{
    public class EstimateItemMapping
    {
        public string ItemOfWork { get; set; }
        public string Category { get; set; }
        public string RevitFamily { get; set; }
        public string RevitType { get; set; }
    }

    public class EstimateRowModel
    {
        public string SNo { get; set; }
        public string ItemOfWork { get; set; }
        public string NosOfFlats { get; set; }
        public string NosOfInstance { get; set; }
        public string Length { get; set; }
        public string Width { get; set; }
        public string HeightDepth { get; set; }
        public string Qty { get; set; }
        public string Unit { get; set; }
        public string Remarks { get; set; }
    }
}

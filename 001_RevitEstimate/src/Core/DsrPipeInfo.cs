namespace RevitEstimate.Core
{
    /// <summary>
    /// One pipe entry of the DSR schedule: its code, its rate per metre and its description.
    /// </summary>
    public class DsrPipeInfo
    {
        public string Code { get; set; }
        public double Rate { get; set; }
        public string Desc { get; set; }
    }
}

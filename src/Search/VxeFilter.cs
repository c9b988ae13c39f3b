namespace Evrerel.VxeGrid.Search
{
    public class VxeFilter
    {
        public VxeFilter()
        {
        }

        /// <summary>
        /// "AND" or "OR" in either case; anything else joins the rules with AND.
        /// </summary>
        public string? groupOp { get; set; }

        public List<VxeFilterRule>? rules { get; set; }
    }
}

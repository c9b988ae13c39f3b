using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid
{
    /// <summary>
    /// One column to export; Field is a member path of the row type, dotted for nested members.
    /// </summary>
    public class VxeExportField
    {
        [JsonPropertyName("field")]
        public string Field { set; get; } = "";
    }
}

/*
 * Holds one filter condition: a field name, an operator string and a value read through a custom
 * JSON converter.
 */
using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid.Search
{
    public class VxeFilterRule
    {
        public VxeFilterRule()
        {
        }

        public string field { get; set; }

        public string op { get; set; }

        [JsonConverter(typeof(ObjectJsonConverter))]
        public object data { get; set; }
    }
}

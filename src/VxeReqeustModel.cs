/*
 * Grid request body that adds sort and filter fields to the base request, each read from JSON as a
 * plain string.
 */
using System.Text.Json.Serialization;
using Evrerel.Models.API;

namespace Evrerel.VxeGrid;

/// <summary>
/// Both fields default to empty strings, not null, when the JSON omits them.
/// </summary>
public class VxeReqeustModel : RequestModel
{

    /// <summary>
    /// 排序
    /// </summary>
    [JsonPropertyName("sorts")]
    public virtual string Sorts { get; set; } = "";

    /// <summary>
    /// 筛选
    /// </summary>
    [JsonPropertyName("filters")]
    public virtual string Filters { get; set; } = "";

}

/*
 * Request models for grid queries: the sort and filter strings default to empty, and paged
 * requests add a page number and size, both defaulting to zero.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Evrerel.Models.API;

namespace Evrerel.VxeGrid;

public class VxePagerQuery : VxeQuery
{
    [JsonPropertyName("currentPage")]
    public virtual int CurrentPage { get; set; } = 0;

    [JsonPropertyName("pageSize")]
    public virtual int PageSize { get; set; } = 0;
}

public class VxeQuery : RequestModel
{
    [JsonPropertyName("sorts")]
    public virtual string Sorts { get; set; } = "";

    [JsonPropertyName("filters")]
    public virtual string Filters { get; set; } = "";
}

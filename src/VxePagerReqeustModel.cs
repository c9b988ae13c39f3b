/*
 * Carries paging for a grid request, adding page number and page size to the sort and filter
 * request.
 */
using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid;

/// <summary>
/// When the JSON omits a field, its default applies: page 1, 20 rows.
/// </summary>
public class VxePagerReqeustModel : VxeReqeustModel
{
    /// <summary>
    /// 当前页
    /// </summary>
    [JsonPropertyName("currentPage")]
    public virtual int CurrentPage { get; set; } = 1;

    /// <summary>
    /// 每页大小
    /// </summary>
    [JsonPropertyName("pageSize")]
    public virtual int PageSize { get; set; } = 20;
}

/*
 * Tests the grid extension methods against one shared five-row list. They cover paging over
 * queryables, enumerables and untyped queries, and column projection. They also cover the JSON
 * shape of results and request defaults. The Grid helper reduces each result to its row ids and
 * total by reflection, so typed and untyped results compare as plain strings.
 */
using System.Collections;
using System.Linq.Dynamic.Core;
using System.Text.Json;
using Evrerel.Models.API;
using Xunit;

namespace Evrerel.VxeGrid.Tests;

public record Customer(string City);

public class Row
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public int Age { get; set; }
    public DateTime? Joined { get; set; }
    public Customer Customer { get; set; } = new("");
}

public class VxeExtensionsTests
{
    /// <summary>
    /// Ids 1 to 5 in list order; Bob and Eve have no Joined date. VxeFilterExpressionTests filters
    /// this same list, so editing it changes that file's expected ids too.
    /// </summary>
    public static readonly List<Row> Rows =
    [
        new() { Id = 1, Name = "Ann", Age = 25, Joined = new DateTime(2024, 1, 10), Customer = new("Rome") },
        new() { Id = 2, Name = "Bob", Age = 31, Customer = new("Oslo") },
        new() { Id = 3, Name = "Dana", Age = 42, Joined = new DateTime(2024, 6, 1), Customer = new("Rome") },
        new() { Id = 4, Name = "Andy", Age = 19, Joined = new DateTime(2023, 3, 5), Customer = new("Lima") },
        new() { Id = 5, Name = "Eve", Age = 30, Customer = new("Oslo") },
    ];

    /// <summary>
    /// Page 2 of size 2 skips the first two rows and takes the next two, which gives ids 3,4 out of
    /// a total of 5.
    /// </summary>
    private static readonly VxePagerQuery PageTwo = new() { CurrentPage = 2, PageSize = 2 };

    /// <summary>The row ids of a grid result, then " of " and the total where it has a page block.</summary>
    private static string Grid(object? grid)
    {
        // Reflection finds Data and Page on whatever generic result type comes back. A result
        // without a Data property throws here.
        var data = grid!.GetType().GetProperty("Data")!.GetValue(grid);
        // The as cast gives null when there is no Page property or it holds another type, and the
        // string then has no " of" part.
        var page = grid.GetType().GetProperty("Page")?.GetValue(grid) as VxeGridPager;
        return string.Join(",", ((IEnumerable)data!).Cast<Row>().Select(r => r.Id)) + (page == null ? "" : $" of {page.Total}");
    }

    [Fact]
    public void ToVxeApiResult_PagesQueryableAndEnumerable()
    {
        Assert.Equal("3,4 of 5", Grid(Rows.AsQueryable().ToVxeApiResult(2, 2).Data));
        Assert.Equal("3,4 of 5", Grid(Rows.ToVxeApiResult(PageTwo).Data));
        // A default VxePagerQuery, which has page and size 0, is expected to return every row with
        // no page block.
        Assert.Equal("1,2,3,4,5", Grid(Rows.ToVxeApiResult(new VxePagerQuery()).Data));
    }

    [Fact]
    public async Task ToVxeApiResultAsync_PagesWithModelAndAllRowsWithNull()
    {
        var paged = await Rows.AsQueryable().ToVxeApiResultAsync(PageTwo);
        // The cast picks the VxePagerQuery overload; passing null is expected to return every row
        // unpaged.
        var all = await Rows.AsQueryable().ToVxeApiResultAsync((VxePagerQuery?)null);

        Assert.True(paged.Success);
        Assert.Equal("3,4 of 5", Grid(paged.Data));
        Assert.Equal("1,2,3,4,5", Grid(all.Data));
    }

    [Fact]
    public void ToVxeGridResult_PagesTypedAndUntypedQueries()
    {
        Assert.Equal("3,4 of 5", Grid(Rows.AsQueryable().ToVxeGridResult(2, 2)));
        // Casting to the non-generic IQueryable exercises the untyped overload with the same
        // expected page.
        Assert.Equal("3,4 of 5", Grid(((IQueryable)Rows.AsQueryable()).ToVxeGridResult(PageTwo)));
    }

#pragma warning disable CS0618
    [Fact]
    public async Task ObsoleteQuery_HandsTheModelToTheQueryFunctionAndPages()
    {
        VxeQuery? received = null;
        var typed = PageTwo.Query(model => { received = model; return Rows.AsQueryable(); });
        var untyped = PageTwo.Query(model => (IQueryable)Rows.AsQueryable());
        var all = await new VxePagerQuery().QueryAsync(model => Rows.AsQueryable());

        // Assert.Same checks that the query function receives the very model instance the call was
        // made on, not a copy.
        Assert.Same(PageTwo, received);
        Assert.Equal("3,4 of 5", Grid(typed.Data));
        Assert.Equal("3,4 of 5", Grid(untyped.Data));
        Assert.Equal("1,2,3,4,5", Grid(all.Data));
    }
#pragma warning restore CS0618

    [Fact]
    public void Select_ProjectsPlainAndNestedFieldsInAnyCase()
    {
        // The upper-case and lower-case paths still resolve to Name and Customer.City. The nested
        // column appears as City, named after its last segment.
        var fields = new List<VxeExportField> { new() { Field = "NAME" }, new() { Field = "customer.city" } };

        dynamic typed = Rows.AsQueryable().Select(fields).ToDynamicList()[0];
        // Index 2 of the projected list is Dana, the third row.
        dynamic untyped = ((IQueryable)Rows.AsQueryable()).Select(fields).ToDynamicList()[2];

        Assert.Equal("Ann", (string)typed.Name);
        Assert.Equal("Rome", (string)typed.City);
        Assert.Equal("Dana", (string)untyped.Name);
    }

    [Fact]
    public void Select_RejectsUnknownOrEmptyFieldsAndKeepsSourceWithoutFields()
    {
        var source = Rows.AsQueryable();

        var unknown = Assert.Throws<ArgumentException>(() => source.Select([new VxeExportField { Field = "customer.zip" }]));
        Assert.Contains("customer.zip", unknown.Message);
        Assert.Throws<ArgumentException>(() => source.Select([new VxeExportField { Field = "" }]));
        // A null or empty field list is expected to hand back the source instance itself.
        Assert.Same(source, source.Select((List<VxeExportField>)null!));
        Assert.Same(source, source.Select(new List<VxeExportField>()));
    }

    [Fact]
    public void Json_CarriesTheGridShapeAndRequestDefaults()
    {
        // ShowFooter starts false, so the first serialization is expected to write footer-data as
        // null despite the data set here.
        var footer = new VxeGridPagerResult(new[] { 1 }, 5) { FooterData = [new() { ["sum"] = 1 }] };
        var hidden = JsonDocument.Parse(JsonSerializer.Serialize(new ApiResult(true, footer, null, 0))).RootElement;
        footer.ShowFooter = true;
        var shown = JsonDocument.Parse(JsonSerializer.Serialize(footer)).RootElement;

        Assert.True(hidden.GetProperty("success").GetBoolean());
        Assert.Equal(1, hidden.GetProperty("data").GetProperty("result")[0].GetInt32());
        Assert.Equal(5, hidden.GetProperty("data").GetProperty("page").GetProperty("total").GetInt32());
        Assert.Equal(JsonValueKind.Null, hidden.GetProperty("data").GetProperty("footer-data").ValueKind);
        Assert.Equal(1, shown.GetProperty("footer-data")[0].GetProperty("sum").GetInt32());

        var request = JsonSerializer.Deserialize<VxePagerReqeustModel>("""{"sorts":"age"}""")!;
        var query = JsonSerializer.Deserialize<VxePagerQuery>("""{"filters":"x"}""")!;
        // VxePagerReqeustModel is expected to fill a missing page and size with 1 and 20, while
        // VxePagerQuery leaves them at 0.
        Assert.Equal((1, 20, "age"), (request.CurrentPage, request.PageSize, request.Sorts));
        Assert.Equal((0, 0, "x"), (query.CurrentPage, query.PageSize, query.Filters));
    }
}

using System.Text.Json;
using Evrerel.VxeGrid;
using Evrerel.VxeGrid.Search;

// Answers one grid request read as JSON from standard input, as a back end's grid action does.
var model = JsonSerializer.Deserialize<VxePagerQuery>(Console.In.ReadToEnd())!;

var rows = new List<Row>
{
    new("Ann", 25, new DateTime(2024, 1, 10)),
    new("Bob", 31, new DateTime(2023, 7, 2)),
    new("Dana", 42, new DateTime(2024, 6, 1)),
    new("Andy", 19, new DateTime(2023, 3, 5)),
    new("Eve", 30, new DateTime(2024, 2, 20)),
};
var query = rows.AsQueryable();

try
{
    // The grid sends its filter as a JSON string inside the request.
    if (!string.IsNullOrEmpty(model.Filters))
    {
        var filter = JsonSerializer.Deserialize<VxeFilter>(model.Filters)!;
        query = query.Where(VxeFilterExpression.ParseLambda<Row, bool>(filter));
    }
    Console.WriteLine(JsonSerializer.Serialize(await query.ToVxeApiResultAsync(model)));
    return 0;
}
catch (ArgumentException e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}

record Row(string Name, int Age, DateTime Joined);

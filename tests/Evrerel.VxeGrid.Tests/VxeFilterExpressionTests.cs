/*
 * Checks that filters deserialized from the grid's JSON become predicates over the shared rows.
 * The Filter helper applies the predicate and returns the matching ids in list order. It also
 * checks that bad ops and unknown fields are rejected, and how the body adapts to the requested
 * result type.
 */
using System.Text.Json;
using Evrerel.VxeGrid.Search;
using Xunit;

namespace Evrerel.VxeGrid.Tests;

public class VxeFilterExpressionTests
{
    private static int[] Filter(string json)
    {
        var filter = JsonSerializer.Deserialize<VxeFilter>(json)!;
        return VxeExtensionsTests.Rows.AsQueryable().Where(VxeFilterExpression.ParseLambda<Row, bool>(filter)).Select(r => r.Id).ToArray();
    }

    /// <summary>
    /// Traces: "cn n" matches Ann, Dana and Andy, and age ge 25 drops Andy, giving 1,3. "xor" joins
    /// with AND, so Eve matches "ew e" but fails lt 30, leaving none. The date string converts for
    /// the gt rule, and rows with a null Joined fail it. Empty rules match all rows.
    /// </summary>
    [Theory]
    [InlineData("""{"groupOp":"and","rules":[{"field":"name","op":"cn","data":"n"},{"field":"age","op":"ge","data":25}]}""", new[] { 1, 3 })]
    [InlineData("""{"groupOp":"Or","rules":[{"field":"name","op":"bw","data":"An"},{"field":"Customer.City","op":"eq","data":"Oslo"}]}""", new[] { 1, 2, 4, 5 })]
    [InlineData("""{"groupOp":"xor","rules":[{"field":"name","op":"ew","data":"e"},{"field":"age","op":"lt","data":30}]}""", new int[0])]
    [InlineData("""{"rules":[{"field":"id","op":"in","data":[2,4]}]}""", new[] { 2, 4 })]
    [InlineData("""{"rules":[{"field":"joined","op":"gt","data":"2024-01-01"}]}""", new[] { 1, 3 })]
    [InlineData("""{"rules":[{"field":"joined","op":"eq","data":null}]}""", new[] { 2, 5 })]
    [InlineData("""{"groupOp":"OR","rules":[]}""", new[] { 1, 2, 3, 4, 5 })]
    public void ParseLambda_FiltersRowsByTheRules(string json, int[] ids)
    {
        Assert.Equal(ids, Filter(json));
    }

    [Fact]
    public void Parse_RejectsBadRulesAndConvertsTheBodyToTheResultType()
    {
        var op = Assert.Throws<ArgumentException>(() => Filter("""{"rules":[{"field":"age","op":"like","data":1}]}"""));
        var field = Assert.Throws<ArgumentException>(() => Filter("""{"rules":[{"field":"customer.zip","op":"eq","data":1}]}"""));
        var rule = JsonSerializer.Deserialize<VxeFilter>("""{"rules":[{"field":"age","op":"eq","data":1}]}""")!;

        Assert.Contains("like", op.Message);
        Assert.Contains("customer.zip", field.Message);
        // Parse builds no element parameter, so a filter with a rule is expected to throw
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => VxeFilterExpression.Parse(typeof(bool), rule));
        Assert.Equal(true, ((System.Linq.Expressions.ConstantExpression)VxeFilterExpression.Parse(typeof(bool), new VxeFilter())).Value);
        // An object result type wraps the comparison in a conversion. Ann's age 25 is not 1, so
        // the result is a boxed false.
        Assert.Equal(false, VxeFilterExpression.ParseLambda<Row, object>(rule).Compile()(VxeExtensionsTests.Rows[0]));
    }
}

using System.Collections;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace Evrerel.VxeGrid.Search;

/// <summary>
/// Builds one boolean body from a VxeFilter: each rule compares a member path of the first
/// parameter with its data, and the rules are joined by the filter's groupOp.
/// </summary>
internal class ExpressionParser
{
    private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

    private readonly ParameterExpression[]? parameters;
    private readonly VxeFilter filter;

    public ExpressionParser(ParameterExpression[]? parameters, VxeFilter filter)
    {
        this.parameters = parameters;
        this.filter = filter;
    }

    public Expression Parse(Type resultType)
    {
        var or = string.Equals(filter.groupOp, "OR", StringComparison.OrdinalIgnoreCase);
        Expression? body = null;
        foreach (var rule in filter.rules ?? [])
        {
            var next = ParseRule(rule);
            body = body == null ? next : or ? Expression.OrElse(body, next) : Expression.AndAlso(body, next);
        }
        body ??= Expression.Constant(true);
        return body.Type == resultType ? body : Expression.Convert(body, resultType);
    }

    private Expression ParseRule(VxeFilterRule rule)
    {
        if (parameters == null || parameters.Length == 0)
        {
            throw new InvalidOperationException($"The rule on '{rule.field}' needs an element parameter.");
        }
        // Each segment of a dotted path is a public instance property (not an indexer) or field,
        // matched case-insensitively.
        Expression member = parameters[0];
        foreach (var part in (rule.field ?? string.Empty).Split('.'))
        {
            var property = member.Type.GetProperty(part, MemberFlags);
            MemberInfo? info = property != null && property.GetIndexParameters().Length == 0 ? property : member.Type.GetField(part, MemberFlags);
            member = part.Length > 0 && info != null
                ? Expression.MakeMemberAccess(member, info)
                : throw new ArgumentException($"Unknown field '{rule.field}' for type '{parameters[0].Type.Name}'.", nameof(rule.field));
        }
        // The data converts only for the ops that compare with one value; "in" holds an array.
        Expression Data() => Value(rule.data, member.Type);
        return rule.op switch
        {
            "eq" => Expression.Equal(member, Data()),
            "ne" => Expression.NotEqual(member, Data()),
            "lt" => Expression.LessThan(member, Data()),
            "le" => Expression.LessThanOrEqual(member, Data()),
            "gt" => Expression.GreaterThan(member, Data()),
            "ge" => Expression.GreaterThanOrEqual(member, Data()),
            "cn" => Expression.Call(member, nameof(string.Contains), null, Data()),
            "bw" => Expression.Call(member, nameof(string.StartsWith), null, Data()),
            "ew" => Expression.Call(member, nameof(string.EndsWith), null, Data()),
            "in" => ((IEnumerable)rule.data).Cast<object?>()
                .Aggregate((Expression)Expression.Constant(false), (any, item) => Expression.OrElse(any, Expression.Equal(member, Value(item, member.Type)))),
            _ => throw new ArgumentException($"Unknown op '{rule.op}' on field '{rule.field}'.", nameof(rule.op)),
        };
    }

    /// <summary>
    /// The rule's data as a constant of the member's type; strings and numbers convert with the
    /// invariant culture, and null stays null.
    /// </summary>
    private static ConstantExpression Value(object? data, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        return Expression.Constant(data == null ? null : Convert.ChangeType(data, target, CultureInfo.InvariantCulture), type);
    }
}

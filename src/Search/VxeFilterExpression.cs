using System.Linq.Expressions;

namespace Evrerel.VxeGrid.Search;

public static class VxeFilterExpression
{
    /// <summary>
    /// Builds a body without a lambda parameter, so the filter cannot refer to an element instance
    /// here.
    /// </summary>
    public static Expression Parse(Type resultType, VxeFilter expression)
    {
        var parser = new ExpressionParser(null, expression);
        return parser.Parse(resultType);
    }

    public static LambdaExpression ParseLambda(Type itType, Type resultType, VxeFilter expression)
    {
        // One unnamed parameter of itType is used as the filter's implicit element.
        return ParseLambda([Expression.Parameter(itType, "")], resultType, expression);
    }

    public static LambdaExpression ParseLambda(ParameterExpression[] parameters, Type resultType, VxeFilter expression)
    {
        ExpressionParser parser = new ExpressionParser(parameters, expression);
        return Expression.Lambda(parser.Parse(resultType), parameters);
    }

    /// <summary>
    /// The cast holds because the lambda is built from exactly T and S; the parser converts the
    /// body to S.
    /// </summary>
    public static Expression<Func<T, S>> ParseLambda<T, S>(VxeFilter expression)
    {
        return (Expression<Func<T, S>>)ParseLambda(typeof(T), typeof(S), expression);
    }
}

using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Parsers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.v2;

/// <summary>
/// The grammar of a SMART v2 scope
/// </summary>
public static class SmartScopeGrammar
{
    private static readonly TokenListParser<SmartScopeToken, (string Name, string Value)> SearchParameter =
        from name in Token.EqualTo(SmartScopeToken.ParamName)
        from equalsSign in Token.EqualTo(SmartScopeToken.EqualsSign)
        from value in Token.EqualTo(SmartScopeToken.ParamValue)
        select (name.ToStringValue(), value.ToStringValue());

    /// <summary>
    /// "level/type.actions[?name=value(&amp;name=value)*]"; a "?" without parameters is a search
    /// without parameters
    /// </summary>
    public static readonly TokenListParser<SmartScopeToken, SmartScopeExpression> SmartScopeV2 =
        from scope in SmartScopeParsers.LevelAndResourceType
        from actions in Token.EqualTo(SmartScopeToken.Action).AtLeastOnce()
        from searchParameters in Token.EqualTo(SmartScopeToken.Question)
                                      .IgnoreThen(SearchParameter.ManyDelimitedBy(Token.EqualTo(SmartScopeToken.Ampersand)))
                                      .OptionalOrDefault([])
        select new SmartScopeExpression(
            scope.Level, scope.ResourceType, string.Concat(actions.Select(action => action.ToStringValue())), searchParameters);
}

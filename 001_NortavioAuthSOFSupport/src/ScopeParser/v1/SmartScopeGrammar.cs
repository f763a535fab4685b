using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Parsers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.v1;

/// <summary>
/// The grammar of a SMART v1 scope
/// </summary>
public static class SmartScopeGrammar
{
    /// <summary>
    /// "level/type.permission", the permission read, write or *
    /// </summary>
    public static readonly TokenListParser<SmartScopeToken, SmartScopeExpression> SmartScopeV1 =
        from scope in SmartScopeParsers.LevelAndResourceType
        from permission in Token.EqualTo(SmartScopeToken.Star)
                                .Or(Token.EqualToValue(SmartScopeToken.Name, "read"))
                                .Or(Token.EqualToValue(SmartScopeToken.Name, "write"))
        select new SmartScopeExpression(scope.Level, scope.ResourceType, permission.ToStringValue(), []);
}

using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Parsers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.Launch;

/// <summary>
/// What a SMART launch scope says
/// </summary>
/// <param name="Context">The launch context, a FHIR resource type as written</param>
public record SmartLaunchScopeExpression(string Context);

/// <summary>
/// The grammar of a SMART launch scope
/// </summary>
public static class SmartLaunchScopeGrammar
{
    /// <summary>
    /// "launch/context", the context a FHIR resource type
    /// </summary>
    public static readonly TokenListParser<SmartScopeToken, SmartLaunchScopeExpression> LaunchScope =
        from launch in Token.EqualToValue(SmartScopeToken.Name, "launch")
        from slash in Token.EqualTo(SmartScopeToken.Slash)
        from context in SmartScopeParsers.ResourceType
        select new SmartLaunchScopeExpression(context);
}

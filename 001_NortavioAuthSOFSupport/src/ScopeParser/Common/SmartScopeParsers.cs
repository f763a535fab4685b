using Nortavio.Auth.SOF.Support.ScopeParser.v2;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.Common;

/// <summary>
/// The parts that the v1, v2 and launch scopes share
/// </summary>
internal static class SmartScopeParsers
{
    /// <summary>
    /// patient, user or system, followed by a "/"
    /// </summary>
    public static readonly TextParser<string> Level = Lexer.Patient.Or(Lexer.User).Or(Lexer.System).Named("patient/, user/ or system/");

    /// <summary>
    /// A resource type name or other word
    /// </summary>
    public static readonly TextParser<TextSpan> Name = Span.Regex("[A-Za-z]+");

    /// <summary>
    /// One of <see cref="ScopeHelper.AllowedResourceTypesAllFhirModels"/>, without regard to case
    /// </summary>
    public static readonly TokenListParser<SmartScopeToken, string> ResourceType =
        Token.EqualTo(SmartScopeToken.Name)
             .Select(name => name.ToStringValue())
             .Where(name => ScopeHelper.AllowedResourceTypesAllFhirModels.Contains(name, StringComparer.OrdinalIgnoreCase),
                    "expected a FHIR resource type");

    /// <summary>
    /// "level/type." of a v1 or v2 scope, the type a resource type or *
    /// </summary>
    public static readonly TokenListParser<SmartScopeToken, (string Level, string ResourceType)> LevelAndResourceType =
        from level in Token.EqualTo(SmartScopeToken.Level)
        from slash in Token.EqualTo(SmartScopeToken.Slash)
        from resourceType in Token.EqualTo(SmartScopeToken.Star).Select(star => star.ToStringValue()).Or(ResourceType)
        from dot in Token.EqualTo(SmartScopeToken.Dot)
        select (level.ToStringValue(), resourceType);
}

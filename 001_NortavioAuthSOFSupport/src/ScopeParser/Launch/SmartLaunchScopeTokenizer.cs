using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Parsers;
using Superpower.Tokenizers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.Launch;

/// <summary>
/// Splits a SMART launch scope, "launch/context", into tokens
/// </summary>
public static class SmartLaunchScopeTokenizer
{
    /// <summary>
    /// The launch scope tokenizer
    /// </summary>
    public static readonly Tokenizer<SmartScopeToken> LaunchScopeInstance = new TokenizerBuilder<SmartScopeToken>()
        .Match(Character.EqualTo('/'), SmartScopeToken.Slash)
        .Match(SmartScopeParsers.Name, SmartScopeToken.Name)
        .Build();
}

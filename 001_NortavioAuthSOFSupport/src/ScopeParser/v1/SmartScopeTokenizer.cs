using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Parsers;
using Superpower.Tokenizers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.v1;

/// <summary>
/// Splits a SMART v1 scope, "level/type.permission", into tokens
/// </summary>
public static class SmartScopeTokenizer
{
    /// <summary>
    /// The v1 tokenizer; white space is not skipped, so it fails the scope
    /// </summary>
    public static readonly Tokenizer<SmartScopeToken> SmartScopeInstance = new TokenizerBuilder<SmartScopeToken>()
        .Match(SmartScopeParsers.Level, SmartScopeToken.Level)
        .Match(Character.EqualTo('/'), SmartScopeToken.Slash)
        .Match(Character.EqualTo('.'), SmartScopeToken.Dot)
        .Match(Character.EqualTo('*'), SmartScopeToken.Star)
        .Match(SmartScopeParsers.Name, SmartScopeToken.Name)
        .Build();
}

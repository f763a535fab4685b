using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;

namespace Nortavio.Auth.SOF.Support.ScopeParser.v2;

/// <summary>
/// Splits a SMART v2 scope, "level/type.actions[?name=value(&amp;name=value)*]", into tokens. Each
/// pattern of the <see cref="Lexer"/> is tried only where its token may follow the token before it,
/// so a search parameter is never taken for a resource type. The action patterns take the actions
/// only in c, r, u, d, s order, each at most once.
/// </summary>
public class SmartScopeTokenizer : Tokenizer<SmartScopeToken>
{
    /// <summary>
    /// The v2 tokenizer
    /// </summary>
    public static readonly SmartScopeTokenizer SmartScopeInstance = new();

    private static readonly TextParser<SmartScopeToken> Action =
        Lexer.Create.Or(Lexer.Read).Or(Lexer.Update).Or(Lexer.Delete).Or(Lexer.Search)
             .Named("actions c, r, u, d, s, in that order and each once")
             .Value(SmartScopeToken.Action);

    private static TextParser<SmartScopeToken> Symbol(char symbol, SmartScopeToken token) =>
        Character.EqualTo(symbol).Value(token);

    /// <summary>
    /// The tokens that may follow <paramref name="previous"/>, which is null at the start
    /// </summary>
    private static TextParser<SmartScopeToken> Next(SmartScopeToken? previous) => previous switch
    {
        null => SmartScopeParsers.Level.Value(SmartScopeToken.Level),
        SmartScopeToken.Level => Symbol('/', SmartScopeToken.Slash),
        SmartScopeToken.Slash => Symbol('*', SmartScopeToken.Star).Or(SmartScopeParsers.Name.Value(SmartScopeToken.Name)),
        SmartScopeToken.Star or SmartScopeToken.Name => Symbol('.', SmartScopeToken.Dot),
        SmartScopeToken.Dot => Action,
        SmartScopeToken.Action => Action.Or(Symbol('?', SmartScopeToken.Question)),
        SmartScopeToken.Question or SmartScopeToken.Ampersand => Lexer.SearchParamName.Named("search parameter name").Value(SmartScopeToken.ParamName),
        SmartScopeToken.ParamName => Symbol('=', SmartScopeToken.EqualsSign),
        SmartScopeToken.EqualsSign => Lexer.SearchParamValue.Value(SmartScopeToken.ParamValue),
        _ => Symbol('&', SmartScopeToken.Ampersand),
    };

    /// <inheritdoc />
    protected override IEnumerable<Result<SmartScopeToken>> Tokenize(TextSpan span)
    {
        SmartScopeToken? previous = null;
        var remainder = span;
        while (!remainder.IsAtEnd)
        {
            var token = Next(previous)(remainder);
            yield return token;
            if (!token.HasValue)
                yield break;

            previous = token.Value;
            remainder = token.Remainder;
        }
    }
}

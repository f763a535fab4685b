using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using System.Text.RegularExpressions;

namespace Nortavio.Auth.SOF.Support.ScopeParser.v2;
/// <summary>
/// The lookaheads check what follows without consuming it. The "/" after patient, user or system is
/// left for the next token, as is the "?" after the actions.
/// </summary>
public static class Lexer
{
    /// <summary>
    /// If patient (context claim) is found, and a "/" follows it, this static TextParser returns true  for that individual character
    /// </summary>
    public static readonly TextParser<string> Patient = Span.Regex(@"patient(?=[/])")
                               .Select(level => level.ToStringValue());

    /// <summary>
    /// If user (context claim) is found, and a "/" follows it, this static TextParser returns true  for that individual character
    /// </summary>
    public static readonly TextParser<string> User = Span.Regex(@"user(?=[/])")
                               .Select(level => level.ToStringValue());

    /// <summary>
    /// If system(context claim) is found, and a "/" follows it, this static TextParser returns true  for that individual character
    /// </summary>
    public static readonly TextParser<string> System = Span.Regex(@"system(?=[/])")
                               .Select(level => level.ToStringValue());

    /// <summary>
    /// If c is found, and any of the valid subsequenet actions ([r|d|u|s]) appear after it,
    /// this static Text Parser returns true for that individual character
    /// Note: I am positively looking for subsequenet allowed actions due to TextParser inability to support
    /// the equivalent of .NET's negative lookahead i.e. [^r|d|u|s]
    /// </summary>
    public static readonly TextParser<string> Create = Span.Regex(@"c(?=[r|d|u|s]*$|[r|u|d|s]*[?])")
                               .Select(action => action.ToStringValue());

    /// <summary>
    /// If r is found, and any of the valid subsequenet actions ([u|d|s]) appear after it,
    /// this static Text Parser returns true for that individual character
    /// </summary>
    public static readonly TextParser<string> Read = Span.Regex(@"r(?=[u|d|s]*$|[u|d|s]*[?])")
                               .Select(action => action.ToStringValue());

    /// <summary>
    /// If u is found, and any of the valid subsequenet actions ([d|s]) appear after it,
    /// this static Text Parser returns true for that individual character
    /// </summary>
    public static readonly TextParser<string> Update = Span.Regex(@"u(?=[d|s]*$|[d|s]*[?])")
                               .Select(action => action.ToStringValue());

    /// <summary>
    /// If d is found, and any of the valid subsequent actions ([s]) appear after it,
    /// this static Text Parser returns true for that individual character
    /// </summary>
    public static readonly TextParser<string> Delete = Span.Regex(@"d(?=[s]*$|[s]*[?])")
                               .Select(action => action.ToStringValue());

    /// <summary>
    /// If s is found that begins with a "?" or is found at the end, this Text Parser returns true
    /// for that individual character. The "?" means search but there are no search parameters (valid for bulk data query)
    /// </summary>
    public static readonly TextParser<string> Search = Span.Regex(@"s(?=[?]|$)")
                               .Select(action => action.ToStringValue());

    /// <summary>
    /// If the search param name is found, this Text Parser returns its value and updates the current pipeline
    /// </summary>
    public static readonly TextParser<string> SearchParamName = Span.Regex(@"[^=|&]+(?=[=])")
                               .Select(queryParamName => queryParamName.ToStringValue());

    /// <summary>
    /// If the search param value is found (always after a SearchParamName)
    /// this Text Parser returns its value and updates the current pipeline
    /// </summary>
    public static readonly TextParser<string> SearchParamValue = Span.Regex(@"[^&=]*")
                               .Select(queryParamValue => queryParamValue.ToStringValue());
}

namespace Nortavio.Auth.SOF.Support.ScopeParser.Common;

/// <summary>
/// The tokens of the SMART scopes; the v1 and launch tokenizers use only some of them.
/// </summary>
public enum SmartScopeToken
{
    Level,
    Slash,
    Name,
    Star,
    Dot,
    Action,
    Question,
    ParamName,
    EqualsSign,
    ParamValue,
    Ampersand,
}

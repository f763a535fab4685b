using Hl7.Fhir.Utility;

namespace Nortavio.Auth.SOF.Support;

/// <summary>
/// Constants of the SMART on FHIR scopes
/// </summary>
public static class SmartConstants
{
    /// <summary>
    /// The SMART v2 actions, in the order a scope lists them: create, read, update, delete, search
    /// </summary>
    public enum SmartAction
    {
        [EnumLiteral("c")] c,
        [EnumLiteral("r")] r,
        [EnumLiteral("u")] u,
        [EnumLiteral("d")] d,
        [EnumLiteral("s")] s,
    }
}

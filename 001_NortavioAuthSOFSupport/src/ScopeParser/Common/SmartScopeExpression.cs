namespace Nortavio.Auth.SOF.Support.ScopeParser.Common;

/// <summary>
/// What a SMART v1 or v2 scope says
/// </summary>
/// <param name="Level">patient, user or system</param>
/// <param name="ResourceType">The FHIR resource type as written, or *</param>
/// <param name="Actions">As written: read, write or * in v1, the letters of c, r, u, d, s in v2</param>
/// <param name="SearchParameters">The v2 search parameters in order; none in v1</param>
public record SmartScopeExpression(
    string Level,
    string ResourceType,
    string Actions,
    IReadOnlyList<(string Name, string Value)> SearchParameters);

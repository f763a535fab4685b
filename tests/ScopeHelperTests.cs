using Duende.IdentityServer.Validation;
using Nortavio.Auth.SOF.Support;

namespace Security.Tests;

public class ScopeHelperTests
{
    [Fact]
    public void V1ScopeIsValid()
    {
        Assert.True(ScopeHelper.IsValidSmartScope("patient/Observation.read", out var scope, out var error));
        Assert.Null(error);
        Assert.Equal(("patient", "Observation", "read"), (scope.Level, scope.ResourceType, scope.Actions));
        Assert.Empty(scope.SearchParameters);
    }

    [Fact]
    public void V2ScopeIsValidWithItsActionsAndSearchParameters()
    {
        Assert.True(ScopeHelper.IsValidSmartScope("patient/Observation.rs?code=http://loinc.org|1234-5&status=final", out var scope, out _));
        Assert.Equal(("patient", "Observation", "rs"), (scope.Level, scope.ResourceType, scope.Actions));
        Assert.Equal([("code", "http://loinc.org|1234-5"), ("status", "final")], scope.SearchParameters);
    }

    [Theory]
    [InlineData("user/*.write", "user", "*", "write")]
    [InlineData("system/Patient.*", "system", "Patient", "*")]
    [InlineData("user/Patient.cruds", "user", "Patient", "cruds")]
    [InlineData("system/*.c", "system", "*", "c")]
    public void WildcardsAndAllActionsAreValid(string requested, string level, string resourceType, string actions)
    {
        Assert.True(ScopeHelper.IsValidSmartScope(requested, out var scope, out _));
        Assert.Equal((level, resourceType, actions), (scope.Level, scope.ResourceType, scope.Actions));
    }

    [Theory]
    [InlineData("patient/Observation.sr")]
    [InlineData("patient/Observation.rr")]
    [InlineData("patient/Observation.x")]
    [InlineData("patient/Foo.read")]
    [InlineData("doctor/Observation.read")]
    [InlineData("patient/Observation.read extra")]
    [InlineData("patient/Observation.rs?category")]
    [InlineData("")]
    public void InvalidScopesFailWithAnError(string requested)
    {
        Assert.False(ScopeHelper.IsValidSmartScope(requested, out _, out var error));
        Assert.False(string.IsNullOrEmpty(error));
    }

    [Fact]
    public void LaunchScopesAreValidAndKeptFromARequestedList()
    {
        Assert.True(ScopeHelper.IsValidLaunchScope("launch/patient", out var launch, out var error));
        Assert.Equal("patient", launch!.Context);
        Assert.Null(error);

        var requested = new[] { "openid", "launch/encounter", "patient/Observation.read", "launch/patient" }
            .Select(scope => new ParsedScopeValue(scope));
        Assert.Equal(["launch/encounter", "launch/patient"], ScopeHelper.RequestedLaunchContexts(requested).Select(s => s.ParsedName));
    }

    [Theory]
    [InlineData("launch")]
    [InlineData("launch/")]
    [InlineData("launch/unknown")]
    [InlineData("launch/patient/x")]
    public void InvalidLaunchScopesFailWithAnError(string requested)
    {
        Assert.False(ScopeHelper.IsValidLaunchScope(requested, out var launch, out var error));
        Assert.Null(launch);
        Assert.False(string.IsNullOrEmpty(error));
    }

    [Fact]
    public void LaunchContextsAreLookedUpCaseSensitively()
    {
        Assert.True(ScopeHelper.IsValidLaunchContext("encounter"));
        Assert.False(ScopeHelper.IsValidLaunchContext("Patient"));
        Assert.Equal("Patient", ScopeHelper.DeriveResourceTypeFromLaunchContext("patient"));
        Assert.Null(ScopeHelper.DeriveResourceTypeFromLaunchContext("Patient"));
        Assert.True(ScopeHelper.LaunchContextClaimNameHasMatchingCompartment("relatedperson"));
        Assert.False(ScopeHelper.LaunchContextClaimNameHasMatchingCompartment("RelatedPerson"));
        Assert.False(ScopeHelper.LaunchContextClaimNameHasMatchingCompartment(null));
    }

    [Fact]
    public void EverySupportedScopeIsValid()
    {
        var scopes = ScopeHelper.GenerateSupportedScopes().Select(scope => scope.Name).ToList();

        Assert.Equal(Hl7.Fhir.Model.ModelInfo.SupportedResources.Count * 103, scopes.Count);
        Assert.Contains("user/observation.cruds", scopes);
        Assert.All(scopes, scope => Assert.True(scope.StartsWith("launch/")
            ? ScopeHelper.IsValidLaunchScope(scope, out _, out _)
            : ScopeHelper.IsValidSmartScope(scope, out _, out _), scope));
    }

    [Fact]
    public void ActionCombinationsKeepCrudsOrder()
    {
        var combinations = ScopeHelper.GetValidSmartActionCombinations(["c", "r", "u", "d", "s"]);

        Assert.Equal(31, combinations.Distinct().Count());
        Assert.Equal(31, combinations.Count);
        Assert.Contains("crds", combinations);
        Assert.Empty(ScopeHelper.GetValidSmartActionCombinations([]));
        Assert.Throws<InvalidOperationException>(() => ScopeHelper.GetValidSmartActionCombinations(["c", "x"]));
    }

    [Fact]
    public void StringsAreJoinedAndUrlsLedWithASlash()
    {
        string[] letters = ["a", "b", "c", "d", "e"];
        Assert.Equal("a, b, c, d, e", letters.CommaSeparated());
        Assert.Equal("a,b ... (3 more)", letters.CommaSeparated(includeSpaceAfterComma: false, limitTo: 2));
        Assert.Equal(string.Empty, Array.Empty<string>().CommaSeparated());
        Assert.Equal("/fhir", "fhir".EnsureLeadingSlash());
        Assert.Equal("/fhir", "/fhir".EnsureLeadingSlash());
        Assert.Null(((string?)null).EnsureLeadingSlash());
    }
}

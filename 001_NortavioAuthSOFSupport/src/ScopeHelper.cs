#nullable enable

using Duende.IdentityServer.Models;
using Duende.IdentityServer.Validation;
using Nortavio.Auth.SOF.Support.ScopeParser.Common;
using Nortavio.Auth.SOF.Support.ScopeParser.Launch;
using Nortavio.Auth.SOF.Support.ScopeParser.v1;
using Nortavio.Auth.SOF.Support.ScopeParser.v2;
using Hl7.Fhir.Utility;
using Superpower;

namespace Nortavio.Auth.SOF.Support
{
    /// <summary>
    /// Utility class for dealing with SMART on FHIR scopes
    /// </summary>
    public static class ScopeHelper
    {
        /// <summary>
        /// Select is deferred, so the lowercasing runs again on every enumeration. Names become
        /// lowercase, e.g. "Patient" becomes "patient", which is the casing used in the generated
        /// scopes.
        /// </summary>
        internal static readonly IEnumerable<string> AllowedResourceTypesAllFhirModels = ModelInfo.SupportedResources.Select(r => r.ToLower());

        /// <summary>
        /// Keys are lowercase and the default comparer is case-sensitive, so "Patient" is not a
        /// valid launch context. The values are resource type names such as "Encounter".
        /// </summary>
        private static readonly Dictionary<string, string> ResourceTypeLaunchContextMapping = new()
        {
            { "patient", nameof(ResourceType.Patient) },
            { "encounter", nameof(ResourceType.Encounter) },
        };

        /// <summary>
        /// Tries to parse the given requested scope as any of the SMART on FHIR v1 or v2 scopes
        /// </summary>
        /// <param name="requestedScope">The requested scope as understood by this IdentityServer (typically, the <see cref="ScopeValidator.RequestedScopes" />)</param>
        /// <param name="smartScopeExpression">The parsed type of scope </param>
        /// <param name="error">If not valid, the contained error message</param>
        /// <returns><c>true</c> if it's a valid v1 or v2 scope, <c>false</c> if not</returns>
        public static bool IsValidSmartScope(
                string requestedScope,
                out SmartScopeExpression smartScopeExpression,
                out string error) =>
            IsValidSmartScopeV1(requestedScope, out smartScopeExpression, out error) ||
            IsValidSmartScopeV2(requestedScope, out smartScopeExpression, out error);

        /// <summary>
        /// This runs only after the v1 parse fails, and it overwrites both out values. A scope that
        /// fails both syntaxes therefore reports the v2 error.
        /// </summary>
        private static bool IsValidSmartScopeV2(
            string requestedScope,
            out SmartScopeExpression smartScopeExpression,
            out string error)
        {
            // If tokenizing fails, the tokenizer's message is returned and the grammar is not
            // tried.
            var scopeTokens = ScopeParser.v2.SmartScopeTokenizer.SmartScopeInstance.TryTokenize(requestedScope);
            if (!scopeTokens.HasValue)
            {
                error = scopeTokens.ToString();
                // null! only silences the nullable check, so callers must test the return value
                // before using the expression.
                smartScopeExpression = null!;
                return false;
            }

            // AtEnd makes the parse fail if any tokens remain. A valid scope followed by extra
            // text is rejected rather than matched as a prefix.
            var scopeValidity = ScopeParser.v2.SmartScopeGrammar.SmartScopeV2
                                                 .AtEnd()
                                                 .TryParse(scopeTokens.Value);
            if (!scopeValidity.HasValue)
            {
                error = scopeValidity.ToString();
                smartScopeExpression = null!;
                return false;
            }

            // On success, error is null even though its type is non-nullable.
            error = null!;
            smartScopeExpression = scopeValidity.Value;
            return true;
        }

        /// <summary>
        /// IsValidSmartScope tries this first. It follows the same steps as the v2 check, using the
        /// v1 tokenizer and grammar.
        /// </summary>
        private static bool IsValidSmartScopeV1(
                    string requestedScope,
                    out SmartScopeExpression smartScopeExpression,
                    out string error)
        {
            var scopeTokens = ScopeParser.v1.SmartScopeTokenizer.SmartScopeInstance.TryTokenize(requestedScope);
            if (!scopeTokens.HasValue)
            {
                error = scopeTokens.ToString();
                smartScopeExpression = null!;
                return false;
            }

            var scopeValidity = ScopeParser.v1.SmartScopeGrammar.SmartScopeV1
                                                 .AtEnd()
                                                 .TryParse(scopeTokens.Value);
            if (!scopeValidity.HasValue)
            {
                error = scopeValidity.ToString();
                smartScopeExpression = null!;
                return false;
            }

            error = null!;
            smartScopeExpression = scopeValidity.Value;
            return true;
        }


/// <summary>
/// Tries to parse the given required launch context scope as a valid SMART launch scope
/// </summary>
/// <param name="requestedScope">The requested scope as understood by this IdentityServer (typically, the <see cref="ScopeValidator.RequestedScopes" />)</param>
/// <param name="smartLaunchScopeExpression">The parsed type of scope </param>
/// <param name="error">If not valid, the contained error message</param>
/// <returns><c>true</c> if it's a valid launch scope, <c>false</c> if not</returns>
public static bool IsValidLaunchScope(
            string requestedScope,
            out SmartLaunchScopeExpression? smartLaunchScopeExpression,
            out string? error)
        {
            // A launch scope is tokenized and parsed with its own grammar, separate from the v1
            // and v2 resource scopes.
            var scopeTokens = SmartLaunchScopeTokenizer.LaunchScopeInstance.TryTokenize(requestedScope);
            if (!scopeTokens.HasValue)
            {
                error = scopeTokens.ToString();
                smartLaunchScopeExpression = null;
                return false;
            }

            // As above, AtEnd rejects a launch scope that has trailing tokens.
            var scopeValidity = SmartLaunchScopeGrammar.LaunchScope
                                                 .AtEnd()
                                                 .TryParse(scopeTokens.Value);
            if (!scopeValidity.HasValue)
            {
                error = scopeValidity.ToString();
                smartLaunchScopeExpression = null;
                return false;
            }

            smartLaunchScopeExpression = scopeValidity.Value;
            error = null;
            return true;
        }

        /// <summary>
        /// Determines true/false whether the given context claim (which in SMART v1 is stored in client scope) is valid
        /// Valid claims are currently: "patient", "encounter"
        /// </summary>
        /// <param name="launchContext">SMART v1 launch context</param>
        /// <returns></returns>
        public static bool IsValidLaunchContext(string launchContext) =>
            ResourceTypeLaunchContextMapping.ContainsKey(launchContext);

        /// <summary>
        /// Builds a valid FHIR resource type from the context claim. This allows us to then compare this result in the list
        /// of valid allowed compartments for a set of client permissions
        /// </summary>
        /// <param name="launchContext"></param>
        public static string? DeriveResourceTypeFromLaunchContext(string launchContext)
        {
            // An unknown or differently cased context gives null instead of throwing: "patient"
            // gives "Patient", but "Patient" gives null.
            return ResourceTypeLaunchContextMapping.GetValueOrDefault(launchContext);
        }

        /// <summary>
        /// Returns only valid smart launch/context scopes. Those that are not valid are removed.
        /// </summary>
        /// <param name="parsedScopeValues"></param>
        /// <returns></returns>
        public static IEnumerable<ParsedScopeValue> RequestedLaunchContexts(IEnumerable<ParsedScopeValue> parsedScopeValues) => parsedScopeValues.Where(s =>
            IsValidLaunchScope(s.ParsedName, out _, out _));

        /// <summary>
        /// Determines true/false whether the given context claim (which in SMART v1 is stored in client scope) is valid
        /// Valid claims are currently: "patient", "practitioner", "device", "relatedperson", "encounter"
        /// </summary>
        /// <param name="contextClaimName">SMART v2 launch context claim</param>
        /// <returns></returns>
        public static bool LaunchContextClaimNameHasMatchingCompartment(string? contextClaimName)
        {
            // The comparison is case-sensitive, so "RelatedPerson" is rejected, and a null name
            // returns false.
            var supportedV2LaunchContexts = new[] {
    "patient",
    "practitioner",
    "device",
    "relatedperson",
    "encounter"
};

            return supportedV2LaunchContexts.Contains(contextClaimName);

        }

        /// <summary>
        /// The purpose of this method is to dynamically generate all of the valid SMART scopes<br />
        /// This includes:<br />
        /// patient/{AllowedResourceTypesAllFhirModels}.{SmartAction}<br />
        /// user/{AllowedResourceTypesAllFhirModels}.{SmartAction}<br />
        /// system/{AllowedResourceTypesAllFhirModels}.{SmartAction}<br />        
        /// </summary>
        /// <returns>IEnumerable of ApiScope</returns>
        public static IEnumerable<ApiScope> GenerateSupportedScopes()
        {
            // Each resource type gets 31 action combinations plus "*", "read" and "write" at three
            // levels (34 × 3 = 102 scopes), plus one launch scope, for 103 in all.
            var apiScopes = new List<ApiScope>();
            foreach (var resourceType in AllowedResourceTypesAllFhirModels)
            {
                // The combinations do not depend on the resource type, so every iteration yields
                // the same list.
                var validSmartActionCombinations = 
                    GetValidSmartActionCombinations(_validSmartActions.ToList());

                // "*", "read" and "write" are v1 action forms, so the generated list covers both
                // syntaxes.
                validSmartActionCombinations.Add("*");
                validSmartActionCombinations.Add("read");
                validSmartActionCombinations.Add("write");

                foreach (var scopeLevel in new[]
                         {
                             "patient",
                             "user",
                             "system"
                         })
                {
                    var apiScopesForSmartAction = validSmartActionCombinations.Select(smartAction =>
                        new ApiScope($"{scopeLevel}/{resourceType}.{smartAction}"));

                    apiScopes.AddRange(apiScopesForSmartAction);
                }

                // One launch scope per resource type, e.g. "launch/patient".
                apiScopes.Add(new ApiScope($"launch/{resourceType.ToLower()}"));
            }

            return apiScopes;
        }

        /// <summary>
        /// This method simply gets given a list of [c, r, u, d, s] and will iterate over each one to combine them into the various valid combinations
        /// In SMART v2 scope syntax, scopes must be in CRUDS order.
        /// </summary>
        /// <param name="actions"><c, r, u, d, s></param>
        /// <returns>All valid combinations, including single actions </returns>
        public static List<string> GetValidSmartActionCombinations(List<string> actions)
        {
            // if this is passed an empty list, just return empty list
            if (!actions.Any())
            {
                return new List<string>();
            }

            // Four extra rounds grow combinations to at most five letters. With the five actions
            // below, this gives 5 + 10 + 10 + 5 + 1 = 31 strings, each non-empty subset once.
            return GetValidSmartActionCombinations(actions, 4);
        }

        /// <summary>
        /// Each round extends only the previous round's results, appending actions that come after
        /// the last character in input order. Input order therefore decides which combinations
        /// form. Duplicate inputs come out duplicated. Actions are matched by their last character,
        /// so each must be one character long.
        /// </summary>
        private static List<string> GetValidSmartActionCombinations( List<string> actions, int level)
        {
            // This copy puts the single actions first in the result and never changes the caller's
            // list.
            List<string> generateSmartActions = actions.ToList();
            // previousRound is only read here, so the first round starts from the full input.
            List<string> previousRound = actions;
            List<string> currentRound = new List<string>();

            // indicate length of the combination. for example, if Create and Read are combined,
            // this length would be 2
            for (int round = 0; round < level; round++)
            {
                // iterate actions. Both previousRound and actions contain the full list at the very beginning
                foreach (var first in previousRound)
                {
                    // if we are at the root, and this action is not one of the valid SMART actions
                    if (round == 0 && !_validSmartActions.Contains(first))
                    {
                        // we cannot continue, because we don't understand whether it's combinable because it's not wholly understood action
                        // example of problematic input: crx
                        // crx could be valid, but what if the creators of SMART on FHIR v2 have made it valid to use the 'x' as an action?
                        // we are explicit about which actions we understand (CRUDS) are okay to combine, but we reject inputs that contain 'x', 'y' or 'z'
                        throw new InvalidOperationException($"Cannot generate all valid SMART (v2) action combinations. Invalid SMART action '{first}' included in list: '{actions.CommaSeparated()}'");
                    }

                    // get the characters after the index of the 'last/next' character being iterated
                    foreach (var item in actions.Skip(actions.IndexOf(first.LastOrDefault().ToString())))
                    {
                        // take the incoming 'first' + 'item' concatenated together, as long as they are not equal (because that would be a duplicate)
                        // example: combining read (r) and create (c) is okay, but combining create (c) and create (c) is definitely not
                        if (!first.EndsWith(item))
                        {
                            currentRound.Add(first + item);
                        }
                    }
                }

                // Each round's combinations are one letter longer than the last. A round that
                // builds nothing leaves every later round empty.
                generateSmartActions.AddRange(currentRound);
                // This is copied before currentRound is replaced, so the next round iterates this
                // round's results.
                previousRound = currentRound.ToList();
                currentRound = new List<string>();
            }

            return generateSmartActions;
        }

        /// <summary>
        /// The list of valid SMART (v2 only) actions - this satisfies the "v2-scopes-02"  conformance requirement for Scope Definitions & Syntax
        /// </summary>
        private static readonly IEnumerable<string> _validSmartActions = new List<string>()
        {
            EnumUtility.GetLiteral(SmartConstants.SmartAction.c),
            EnumUtility.GetLiteral(SmartConstants.SmartAction.r),
            EnumUtility.GetLiteral(SmartConstants.SmartAction.u),
            EnumUtility.GetLiteral(SmartConstants.SmartAction.d),
            EnumUtility.GetLiteral(SmartConstants.SmartAction.s),
        };
    }
}

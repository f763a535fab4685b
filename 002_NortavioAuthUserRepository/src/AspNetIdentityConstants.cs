using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// Constants for ASP.NET Identity.
/// </summary>
public static class AspNetIdentityConstants
{
    /// <summary>
    /// The minimum number of iterations for password hashing.
    /// </summary>
    public const int PasswordHashIterationsMinimum = 600_000;

    /// <summary>
    /// Constants for roles.
    /// </summary>
    public class Roles
    {
        /// <summary>
        /// The role assigned to admins.
        /// </summary>
        public const string AdminRole = "Admin";
    }
    /// <summary>
    /// Constants for claims.
    /// </summary>
    public class Claims
    {
        /// <summary>
        /// The claim type for the FHIR user.
        /// </summary>
        public const string FhirUser = "fhirUser";

        /// <summary>
        /// Oid is the short value for the <see cref="OidType" />
        /// </summary>
        public const string Oid = "oid";

        /// <summary>
        /// The claim type for the object identifier.
        /// </summary>
        public const string OidType = "http://schemas.microsoft.com/identity/claims/objectidentifier";

        /// <summary>
        /// Immutable list of all the allowed claims, fixed, or configured
        /// </summary>
        public static IReadOnlyCollection<string> AllowedClaims { get; private set; } = null!; // Initialized in Initialize!

        /// <summary>
        /// Initializes the list of allowed claims.
        /// </summary>
        /// <param name="customClaims">The custom claims added to the fixed claims above.</param>
        public static void Initialize(ICollection<string>? customClaims)
        {
            // The fixed claims go in first, so the allowed set always contains them whatever is
            // configured.
            List<string> claims = new() { Oid, FhirUser };

            // Do not override our basic claims
            if (customClaims?.Any() ?? false)
                claims.AddRange(customClaims);

            // The sorted set removes duplicates, so a custom entry repeating oid or fhirUser is
            // stored once. It uses ordinal comparison, so names differing only in case count as
            // separate claims. AllowedClaims is null until this runs.
            AllowedClaims = claims.ToImmutableSortedSet();
        }
    }
}

using System.Collections.Generic;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// The users configuration options.
/// </summary>
public class UserStoreConfig
{
    /// <summary>
    /// The configuration section key for the user stores.
    /// </summary>
    public const string ConfigLocation = "UserStore";

    /// <summary>
    /// Gets or sets the <see cref="UserStoreType"/> to use for Users/Roles
    /// </summary>
    public UserStoreType Type { get; set; }

    /// <summary>
    /// Allowed values: 0 .. int.MaxValue
    /// </summary>
    public int PasswordHashIterations { get; set; } = AspNetIdentityConstants.PasswordHashIterationsMinimum;

    /// <summary>
    /// Extra claim types passed to AspNetIdentityConstants.Claims.Initialize; null or empty leaves
    /// only the fixed oid and fhirUser claims.
    /// </summary>
    public ICollection<string>? AllowedCustomClaims { get; set; }

}

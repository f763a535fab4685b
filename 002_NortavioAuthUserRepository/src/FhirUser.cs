using Microsoft.AspNetCore.Identity;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// IdentityUser with FhirUser behavior is a wrapper for <see cref="IdentityUser"/>.
/// Possible additional properties may be added in the future.
/// </summary>
public class FhirUser : IdentityUser
{
    /// <summary>
    /// Default constructor
    /// </summary>
    public FhirUser()
    {
    }

    /// <summary>
    /// Constructor with <paramref name="username"/>
    /// </summary>
    /// <param name="username">a username</param>
    public FhirUser(string username)
        : base(username)
    {
    }
}

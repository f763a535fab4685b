using Microsoft.AspNetCore.Identity;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// Additional extension methods to be used on the <see cref="UserManager{TUser}"/>.
/// </summary>
public static class UserManagerExtensions
{
    /// <summary>
    /// Adds or updates the given claims for the user.
    /// </summary>
    /// <param name="userManager">The <see cref="UserManager{TUser}"/> with type of <see cref="FhirUser"/>.</param>
    /// <param name="user">The user for which to add or update the claims for.</param>
    /// <param name="claims">The claims to add or update.</param>
    public static async Task<IdentityResult> AddOrUpdateClaimsAsync(this UserManager<FhirUser> userManager, FhirUser user, IEnumerable<Claim> claims)
    {
        var existingClaims = await userManager.GetClaimsAsync(user);
        var result = IdentityResult.Success;

        foreach (var newClaim in claims)
        {
            // Only the first stored claim of each type is replaced; other claims of the same type
            // stay as they are.
            var existingClaim = existingClaims.FirstOrDefault(c => c.Type == newClaim.Type);
            if (existingClaim != null)
            {
                // existingClaims is read once before the loop, so two input claims of the same new
                // type both go through AddClaimAsync and both are stored.
                result = await userManager.ReplaceClaimAsync(user, existingClaim, newClaim);
            }
            else
            {
                result = await userManager.AddClaimAsync(user, newClaim);
            }

            // Stops at the first failure; claims written before it stay saved. An empty input
            // returns Success without writing anything.
            if (!result.Succeeded) return result;
        }

        return result;
    }
}

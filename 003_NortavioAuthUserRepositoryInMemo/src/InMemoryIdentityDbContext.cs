using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace Nortavio.Auth.UserRepository.InMemory
{
    /// <summary>
    /// Identity schema keyed on FhirUser; adds no tables of its own.
    /// </summary>
    internal class InMemoryIdentityDbContext : IdentityDbContext<FhirUser>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InMemoryIdentityDbContext"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public InMemoryIdentityDbContext(DbContextOptions options) : base(options)
        {

        }
    }
}

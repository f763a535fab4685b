/*
 * EF Core Identity context for FhirUser accounts, with the database provider and connection coming
 * entirely from the supplied options.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace Nortavio.Auth.UserRepository.SqlServer
{
    class SqlServerIdentityDbContext : IdentityDbContext<FhirUser>
    {
        public SqlServerIdentityDbContext(DbContextOptions options) : base(options)
        {
        }
    }
}

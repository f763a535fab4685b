/*
 * Lets EF Core design-time tools build the Identity context against SQL Server, using the first
 * tool argument as the connection string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Nortavio.Auth.UserRepository.SqlServer
{
    class DesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqlServerIdentityDbContext>
    {
        public SqlServerIdentityDbContext CreateDbContext(string[] args)
        {
            // Calling this with no arguments makes args[0] throw IndexOutOfRangeException.
            return new SqlServerIdentityDbContext(new DbContextOptionsBuilder<SqlServerIdentityDbContext>().UseSqlServer(args[0]).Options);
        }
    }
}

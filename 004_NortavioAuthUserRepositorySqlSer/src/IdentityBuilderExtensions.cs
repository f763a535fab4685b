using Nortavio.Auth.UserRepository.SqlServer.Config;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Nortavio.Auth.UserRepository.SqlServer
{
    public static class IdentityBuilderExtensions
    {
        /// <summary>
        /// Configure the services to connect to a Microsoft SQL Server database using a connection string.
        /// </summary>
        /// <param name="builder">The identity builder used to register stores</param>
        /// <param name="connectionString">The connection string to use to connect to the database.</param>
        /// <returns>The <see cref="IdentityBuilder"/> instance this method extends.</returns>
        public static IdentityBuilder AddSqlServerStores(this IdentityBuilder builder, string connectionString)
        {
            // Guards the extension call made on a null builder, which would otherwise fail later
            // inside Services.
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // Checked here because UseSqlServer would otherwise only fail when the first scoped
            // context is built.
            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            // _ = or else it returns a 'useless' value.
            _ = builder.Services.AddDbContext<SqlServerIdentityDbContext>(options =>
                                options.UseSqlServer(connectionString),
                                ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            // Must follow AddDbContext, since the Entity Framework stores resolve this context
            // from the container.
            _ = builder.AddEntityFrameworkStores<SqlServerIdentityDbContext>();

            return builder;
        }

        /// <summary>
        /// Configure the services to connect to a Microsoft SQL Server database using a configurable connection string (source of the connection string is determined by the config builder).
        /// </summary>
        /// <param name="builder">The identity builder used to register stores</param>
        /// <param name="config">The class that resolves the appropriate config setting for the active environment.</param>
        /// <returns>The <see cref="IdentityBuilder"/> instance this method extends.</returns>
        public static IdentityBuilder AddSqlServerStores(this IdentityBuilder builder, IConfiguration config)
        {
            // Values bound from the "UserStore:SqlServer" configuration section, read once at
            // registration time.
            SqlUserStoreConfig sqlConfig = new SqlUserStoreConfig();
            // Missing section or key leaves ConnectionString at its default, so the overload below
            // throws ArgumentNullException when nothing is configured.
            config.Bind("UserStore:SqlServer", sqlConfig);

            return builder.AddSqlServerStores(sqlConfig.ConnectionString);
        }
    }
}

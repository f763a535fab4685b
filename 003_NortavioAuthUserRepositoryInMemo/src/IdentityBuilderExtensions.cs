/*
 * Registers an EF Core in-memory database as the ASP.NET Core Identity store, adds the seeding
 * initializer, binds its settings from the "UserStore:InMemory" section and relaxes the password
 * rules, returning the same builder for chaining.
 */
using System;
using Nortavio.Auth.UserRepository;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Nortavio.Auth.UserRepository.InMemory
{
    public static class IdentityBuilderExtensions
    {
        /// <summary>
        /// Adds stores that use an in-memory context to persist data.
        /// </summary>
        /// <param name="builder">Identity builder</param>
        /// <param name="config">The configuration</param>
        public static IdentityBuilder AddInMemoryStores(this IdentityBuilder builder, IConfiguration config)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            // The database is named after the context type, so every scoped context opens the same
            // in-memory data, and users seeded in one scope stay visible in later scopes.
            builder.Services.AddDbContext<InMemoryIdentityDbContext>(options => options.UseInMemoryDatabase(nameof(InMemoryIdentityDbContext)),
                ServiceLifetime.Scoped, ServiceLifetime.Scoped);

            builder.AddEntityFrameworkStores<InMemoryIdentityDbContext>();

            builder.Services.AddScoped<IUserStoreInitializer, InMemoryUserStoreInitializer>();

            builder.Services.Configure<Config.InMemoryUserStoreConfig>(config.GetSection(Config.InMemoryUserStoreConfig.ConfigLocation));

            builder.Services.Configure<IdentityOptions>(options =>
            {
                // For test purposes: User doesn't need to have a password
                options.Password.RequireDigit = false;
                // With these settings a one-character password such as "x" satisfies the rules; an
                // empty password never reaches them, since the initializer then creates the user
                // without a password.
                options.Password.RequiredLength = 1;
                options.Password.RequireLowercase = false;
                options.Password.RequireUppercase = false;
                options.Password.RequireNonAlphanumeric = false;
            });

            return builder;
        }
    }
}

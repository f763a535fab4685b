using System.Security.Claims;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Nortavio.Auth.UserRepository;
using Nortavio.Auth.UserRepository.InMemory;
using Nortavio.Auth.UserRepository.SqlServer;

namespace Security.Tests;

/// <summary>
/// The in-memory database and the admin password are shared across the test process, so these
/// tests run one after another and keep their users apart by name.
/// </summary>
public class UserRepositoryTests
{
    private static ServiceProvider Services(Dictionary<string, string?> settings, Func<IdentityBuilder, IConfiguration, IdentityBuilder> addStores)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddIdentityPasswordHasherOptions();
        addStores(services.AddIdentityCore<FhirUser>().AddRoles<IdentityRole>(), configuration);
        services.AddScoped<IUserStoreInitializer, IdentityStoreInitializer>();
        return services.BuildServiceProvider();
    }

    private static ServiceProvider InMemoryServices(Dictionary<string, string?>? settings = null) =>
        Services(settings ?? [], (identity, configuration) => identity.AddInMemoryStores(configuration));

    private static async Task<UserManager<FhirUser>> Initialize(IServiceProvider services)
    {
        var scope = services.CreateScope();
        foreach (var initializer in scope.ServiceProvider.GetServices<IUserStoreInitializer>().OrderBy(i => i.InitializationOrder))
            await initializer.InitializeStore();
        return scope.ServiceProvider.GetRequiredService<UserManager<FhirUser>>();
    }

    [Fact]
    public async Task AdminRoleAndUserAreSeededOnce()
    {
        using var services = InMemoryServices();

        NortavioAuthAdmin.InitializePassword("");
        var users = await Initialize(services);
        Assert.True(await services.CreateScope().ServiceProvider.GetRequiredService<RoleManager<IdentityRole>>().RoleExistsAsync("Admin"));
        Assert.Null(await users.FindByNameAsync(NortavioAuthAdmin.UserName));

        NortavioAuthAdmin.InitializePassword("admin-secret");
        await Initialize(services);
        users = await Initialize(services);
        var admin = await users.FindByNameAsync(NortavioAuthAdmin.UserName);
        Assert.NotNull(admin);
        Assert.Equal(["Admin"], await users.GetRolesAsync(admin));
        Assert.True(await users.CheckPasswordAsync(admin, "admin-secret"));
        Assert.Single(users.Users, user => user.UserName == NortavioAuthAdmin.UserName);
    }

    [Fact]
    public async Task ConfiguredUsersAreSeededWithPasswordsAndClaims()
    {
        using var services = InMemoryServices(new()
        {
            ["UserStore:InMemory:AllowedUsers:0:Username"] = "seeded-carol",
            ["UserStore:InMemory:AllowedUsers:0:Password"] = "carol-secret",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:0:Name"] = "email",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:0:Value"] = "carol@example.org",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:1:Name"] = "fhirUser",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:1:Value"] = "Practitioner/1",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:2:Value"] = "no name",
            ["UserStore:InMemory:AllowedUsers:0:AdditionalClaims:3:Name"] = "no value",
            ["UserStore:InMemory:AllowedUsers:1:Username"] = "seeded-dave",
            ["UserStore:InMemory:AllowedUsers:2:Username"] = "seeded-carol",
            ["UserStore:InMemory:AllowedUsers:2:Password"] = "other-secret",
        });

        var users = await Initialize(services);

        var carol = (await users.FindByNameAsync("seeded-carol"))!;
        Assert.True(await users.CheckPasswordAsync(carol, "carol-secret"));
        Assert.Equal("carol@example.org", carol.Email);
        Assert.Equal(["email=carol@example.org", "fhirUser=Practitioner/1"], (await users.GetClaimsAsync(carol)).Select(c => $"{c.Type}={c.Value}"));
        var dave = (await users.FindByNameAsync("seeded-dave"))!;
        Assert.False(await users.HasPasswordAsync(dave));
    }

    [Fact]
    public async Task ClaimsAreReplacedByTypeOrAdded()
    {
        using var services = InMemoryServices();
        var users = await Initialize(services);
        var erin = new FhirUser("claims-erin");
        await users.CreateAsync(erin);
        await users.AddClaimAsync(erin, new Claim("fhirUser", "Patient/1"));

        var result = await users.AddOrUpdateClaimsAsync(erin, [new Claim("fhirUser", "Patient/2"), new Claim("oid", "abc")]);

        Assert.True(result.Succeeded);
        Assert.Equal(["fhirUser=Patient/2", "oid=abc"], (await users.GetClaimsAsync(erin)).Select(c => $"{c.Type}={c.Value}").Order());
    }

    [Fact]
    public void PasswordHashingKeepsItsFloor()
    {
        int Iterations(int configured)
        {
            var services = new ServiceCollection();
            services.AddIdentityPasswordHasherOptions(configured);
            return services.BuildServiceProvider().GetRequiredService<IOptions<PasswordHasherOptions>>().Value.IterationCount;
        }

        Assert.Equal(600_000, Iterations(10_000));
        Assert.Equal(1_000_000, Iterations(1_000_000));
    }

    [Fact]
    public void AllowedClaimsAreTheFixedAndCustomClaimsOnce()
    {
        AspNetIdentityConstants.Claims.Initialize(["Email", "oid", "Email"]);
        Assert.Equal(["Email", "fhirUser", "oid"], AspNetIdentityConstants.Claims.AllowedClaims);

        AspNetIdentityConstants.Claims.Initialize(null);
        Assert.Equal(["fhirUser", "oid"], AspNetIdentityConstants.Claims.AllowedClaims);
    }

    [Fact]
    public void SqlServerStoresUseTheConfiguredConnectionString()
    {
        const string connectionString = "Data Source=localhost;Initial Catalog=Users;Integrated Security=True";
        using var services = Services(new() { ["UserStore:SqlServer:ConnectionString"] = connectionString },
                                      (identity, configuration) => identity.AddSqlServerStores(configuration));
        var userStore = services.CreateScope().ServiceProvider.GetRequiredService<IUserStore<FhirUser>>();
        var context = (DbContext)userStore.GetType().GetProperty("Context")!.GetValue(userStore)!;

        Assert.True(context.Database.IsSqlServer());
        Assert.StartsWith(connectionString, context.Database.GetConnectionString());
        Assert.Equal(File.ReadAllText("schema.sql").ReplaceLineEndings(), context.Database.GenerateCreateScript().ReplaceLineEndings());

        Assert.Throws<ArgumentNullException>(() => Services([], (identity, configuration) => identity.AddSqlServerStores(configuration)));
    }
}

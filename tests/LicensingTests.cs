using Simplifier.Licensing;

namespace Security.Tests;

public class LicensingTests
{
    private static readonly LicenseOptions Options = new(LicenseKind.Production, new DateTime(2030, 1, 31), "ACME", ["plugin-a", "plugin-b"]);

    [Fact]
    public void AKeyPairSignsAndValidatesALicense()
    {
        var (privateAndPublicKey, publicKey) = new KeyService().GenerateKeys();
        Assert.DoesNotContain("<D>", publicKey);

        string signed;
        using (var signing = new LicenseSigningService(privateAndPublicKey))
            signed = signing.SignLicense(Options);
        using var validation = new LicenseValidationService(publicKey);
        var validated = validation.ValidateLicense(signed);

        Assert.Equal((LicenseKind.Production, new DateTime(2030, 1, 31), "ACME"), (validated.Kind, validated.ValidUntil, validated.Licensee));
        Assert.Equal(Options.Plugins, validated.Plugins);
    }

    [Fact]
    public void DefaultEvaluationIsSignedForThirtyDays()
    {
        var (privateAndPublicKey, publicKey) = new KeyService().GenerateKeys();
        using var signing = new LicenseSigningService(privateAndPublicKey);
        using var validation = new LicenseValidationService(publicKey);

        var validated = validation.ValidateLicense(signing.SignLicense(Licenses.DefaultEvaluation("ACME")));

        Assert.Equal(LicenseKind.Evaluation, validated.Kind);
        Assert.Equal(DateTime.Now.AddDays(30).Date, validated.ValidUntil);
        Assert.Null(validated.Plugins);
    }

    [Fact]
    public void AChangedLicenseThrows()
    {
        var (privateAndPublicKey, publicKey) = new KeyService().GenerateKeys();
        using var signing = new LicenseSigningService(privateAndPublicKey);
        using var validation = new LicenseValidationService(publicKey);

        var changed = signing.SignLicense(Options).Replace("2030-01-31", "2031-01-31");

        Assert.Throws<InvalidLicenseException>(() => validation.ValidateLicense(changed));
    }

    [Fact]
    public void FilesAreWrittenOnceAndReadBack()
    {
        var folder = Directory.CreateTempSubdirectory();
        FileInfo File(string name) => new(Path.Combine(folder.FullName, name));
        try
        {
            new KeyService().GenerateKeys(File("keys.xml"), File("public.xml"));
            Assert.Throws<ArgumentException>(() => new KeyService().GenerateKeys(File("keys.xml"), File("other.xml")));

            using (var signing = new LicenseSigningService(File("keys.xml")))
            {
                signing.SignLicense(Options, File("license.json"));
                Assert.Throws<ArgumentException>(() => signing.SignLicense(Options, File("license.json")));
            }

            using var validation = new LicenseValidationService(File("public.xml"));
            Assert.Equal("ACME", validation.ValidateLicense(File("license.json")).Licensee);
        }
        finally
        {
            folder.Delete(recursive: true);
        }
    }
}

/*
 * Checks a signed license against the loaded RSA key and returns its options only when the
 * signature matches. The JSON is parsed into a SignedLicense, and the options are re-serialized
 * with the uniform serializer to rebuild the exact text that was signed. That UTF-8 text is
 * verified against the decoded base64 signature. A mismatch throws InvalidLicenseException, and
 * the string and file overloads route into the TextReader overload.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Simplifier.Licensing;

public class InvalidLicenseException : Exception
{
    /// <summary>
    /// The message is fixed, so it does not say which part of the license failed.
    /// </summary>
    public override string Message { get { return "The signature does not correspond with the license options."; } }
}

public class LicenseValidationService : RsaService
{
    public LicenseValidationService(FileInfo fromFile) : base(fromFile) { }
    public LicenseValidationService(TextReader fromReader) : base(fromReader) { }
    public LicenseValidationService(string fromString) : base(fromString) { }

    public LicenseOptions ValidateLicense(TextReader readFrom)
    {
        using (JsonTextReader reader = new JsonTextReader(readFrom))
        {
            SignedLicense deserializedLicense = Serialization.GetPrettyJsonSerializer().Deserialize<SignedLicense>(reader);

            StringBuilder serializedUniformLicenseOptions = new StringBuilder();
            using (StringWriter serializedLicenseOptionsWriter = new StringWriter(serializedUniformLicenseOptions))
            {
                Serialization.GetUniformJsonSerializer().Serialize(serializedLicenseOptionsWriter, deserializedLicense.LicenseOptions);

                // A missing signature or malformed base64 throws from Convert here, not
                // InvalidLicenseException.
                byte[] signature = Convert.FromBase64String(deserializedLicense.Signature);
                string licenseText = serializedUniformLicenseOptions.ToString();
                byte[] licenseBytes = Encoding.UTF8.GetBytes(licenseText);

                if (_rsa.VerifyData(licenseBytes, signature, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1))
                {
                    return deserializedLicense.LicenseOptions;
                }
            }
        }

        // Reached only when VerifyData returns false; any parse error throws before this point.
        throw new InvalidLicenseException();
    }

    public LicenseOptions ValidateLicense(string readFrom)
    {
        if (string.IsNullOrEmpty(readFrom))
            throw new ArgumentNullException("readFrom");

        using (StringReader reader = new StringReader(readFrom))
            return ValidateLicense(reader);
    }

    public LicenseOptions ValidateLicense(FileInfo readFrom)
    {
        if (readFrom == null) throw new ArgumentNullException("readFrom");
        if (!readFrom.Exists) throw new ArgumentException("File " + readFrom.FullName + " does not exist, cannot read a license from it.");

        using (StreamReader reader = readFrom.OpenText())
        {
            return ValidateLicense(reader);
        }
    }
}

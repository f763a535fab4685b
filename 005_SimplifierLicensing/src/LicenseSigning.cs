/*
 * Signs license options with the loaded RSA private key and writes them, with the signature, as
 * indented JSON. The options are first serialized compactly by the uniform serializer, encoded as
 * UTF-8 and signed, and the base64 signature is stored beside them in a SignedLicense.
 * LicenseValidationService repeats that compact serialization on the parsed options, so both sides
 * must produce identical text for verification to pass. The string and file overloads route into
 * the TextWriter overload.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Simplifier.Licensing;

public class SignedLicense
{
    public LicenseOptions LicenseOptions { get; set; }
    public string Signature { get; set; }
}

public class LicenseSigningService : RsaService
{
    public LicenseSigningService(FileInfo fromFile) : base(fromFile) { }
    public LicenseSigningService(TextReader fromReader) : base(fromReader) { }
    public LicenseSigningService(string fromString) : base(fromString) { }

    public void SignLicense(LicenseOptions licenseOptions, TextWriter writeTo)
    {
        if (licenseOptions == null) throw new ArgumentNullException("licenseOptions");
        if (writeTo == null) throw new ArgumentNullException("writeTo");

        byte[] signature;

        StringBuilder serializedLicenseOptions = new StringBuilder();
        using (StringWriter serializedLicenseOptionsWriter = new StringWriter(serializedLicenseOptions))
        {
            Serialization.GetUniformJsonSerializer().Serialize(serializedLicenseOptionsWriter, licenseOptions);
            byte[] serializedLicenseOptionsBytes = Encoding.UTF8.GetBytes(serializedLicenseOptions.ToString());

            // PKCS#1 v1.5 signature over an MD5 hash of the bytes; the validator uses the same
            // hash and padding and must keep matching them.
            signature = _rsa.SignData(serializedLicenseOptionsBytes, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1);
        }

        SignedLicense signedLicense = new SignedLicense()
        {
            LicenseOptions = licenseOptions,
            Signature = Convert.ToBase64String(signature)
        };

        // NullValueHandling.Ignore drops null fields such as a missing Plugins array, both here
        // and in the signed text.
        Serialization.GetPrettyJsonSerializer().Serialize(writeTo, signedLicense);
    }

    public string SignLicense(LicenseOptions licenseOptions)
    {
        if (licenseOptions == null) throw new ArgumentNullException("licenseOptions");
        StringBuilder sb = new StringBuilder();
        using (StringWriter writer = new StringWriter(sb))
        {
            SignLicense(licenseOptions, writer);
        }
        return sb.ToString();
    }

    public void SignLicense(LicenseOptions licenseOptions, FileInfo writeTo)
    {
        if (licenseOptions == null) throw new ArgumentNullException("licenseOptions");
        if (writeTo == null) throw new ArgumentException("writeTo");
        if (!writeTo.Directory.Exists)
            throw new ArgumentException($"Directory {writeTo.Directory} does not exist, cannot write signed license file to it.");
        if (writeTo.Exists)
            throw new ArgumentException("File " + writeTo.FullName + " already exists, cannot write new signed license file to it.");

        // A StreamWriter built with Encoding.UTF8 also writes a byte-order mark at the start of
        // the file.
        using (FileStream signedLicenseStream = writeTo.OpenWrite())
            using (StreamWriter signedLicenseWriter = new StreamWriter(signedLicenseStream, Encoding.UTF8))
                SignLicense(licenseOptions, signedLicenseWriter);
    }
}

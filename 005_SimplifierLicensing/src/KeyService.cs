/*
 * Creates a new RSA key pair and writes it twice as XML-serialized RSAParameters: once with the
 * private fields and once with only the public ones. The file overload checks both targets, opens
 * them and passes writers to the TextWriter overload, which does the generation. The parameterless
 * overload does the same into memory and returns both texts as a tuple. The key-pair text is what
 * RsaService's constructors read back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Simplifier.Licensing;

public class KeyService
{
    public void GenerateKeys(FileInfo filePrivatePublic, FileInfo filePublicOnly)
    {
        // Both files are checked before either is opened, so a bad second argument never leaves a
        // half-written first file.
        if (filePrivatePublic == null) { throw new ArgumentNullException("filePrivatePublic"); }
        if (!filePrivatePublic.Directory.Exists) { throw new ArgumentException("Directory " + filePrivatePublic.DirectoryName + " does not exist, cannot create a file in it."); }
        if (filePrivatePublic.Exists) { throw new ArgumentException("File " + filePrivatePublic.FullName + " already exists, cannot write new key file to it."); }
        if (filePublicOnly == null) { throw new ArgumentNullException("filePublicOnly"); }
        if (!filePublicOnly.Directory.Exists) { throw new ArgumentException("Directory " + filePublicOnly.DirectoryName + " does not exist, cannot create a file in it."); }
        if (filePublicOnly.Exists) { throw new ArgumentException("File " + filePublicOnly.FullName + " already exists, cannot write new key file to it."); }

        // Disposing each writer flushes it and closes its stream, and this runs even if generation
        // throws.
        using (FileStream streamPrivatePublic = filePrivatePublic.OpenWrite())
        {
            using (StreamWriter writerPrivatePublic = new StreamWriter(streamPrivatePublic))
            {
                using (FileStream streamPublic = filePublicOnly.OpenWrite())
                {
                    using (StreamWriter writerPublic = new StreamWriter(streamPublic))
                    {
                        GenerateKeys(writerPrivatePublic, writerPublic);
                    }
                }
            }
        }
    }

    public void GenerateKeys(TextWriter writePrivatePublicKeyTo, TextWriter writePublicKeyTo)
    {
        using (RSA rsa = RSA.Create())
        {
            // Set before the exports so the key they describe has LicenseConstants.KeySize bits.
            rsa.KeySize = LicenseConstants.KeySize;

            XmlSerializer writer = new XmlSerializer(typeof(RSAParameters));

            RSAParameters rsaParamsWithPrivateKey = rsa.ExportParameters(true);
            // With false, the private fields (D, P, Q, DP, DQ, InverseQ) stay null, so the second
            // document carries the public key as Modulus and Exponent.
            RSAParameters rsaParamsWithoutPrivateKey = rsa.ExportParameters(false);

            writer.Serialize(writePrivatePublicKeyTo, rsaParamsWithPrivateKey);
            writer.Serialize(writePublicKeyTo, rsaParamsWithoutPrivateKey);
        }
    }

    public (string privateKeyWithPublicKey, string publicKey) GenerateKeys()
    {
        StringBuilder privatePublic = new StringBuilder();
        StringBuilder publicKeyOnly = new StringBuilder();
        // The writers are disposed before ToString is called, but the builders keep the text they
        // received.
        using (StringWriter privatePublicWriter = new StringWriter(privatePublic))
        {
            using (StringWriter publicWriter = new StringWriter(publicKeyOnly))
            {
                GenerateKeys(privatePublicWriter, publicWriter);
            }
        }
        
        return (privatePublic.ToString(), publicKeyOnly.ToString());
    }
}

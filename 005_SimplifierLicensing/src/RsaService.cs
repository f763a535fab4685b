/*
 * Loads an XML-serialized RSAParameters key and keeps one RSA instance for the signing and
 * validation subclasses. Each constructor reduces its source to a TextReader for InitializeRsa,
 * and Dispose releases that instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Simplifier.Licensing;

public abstract class RsaService : IDisposable
{
    protected RSA _rsa;
    private bool disposedValue;

    protected RsaService(FileInfo fileWithPrivatePublicKey)
    {
        if (fileWithPrivatePublicKey == null) throw new ArgumentNullException("fileWithPrivatePublicKey");
        if (!fileWithPrivatePublicKey.Exists)
            throw new ArgumentException("File " + fileWithPrivatePublicKey.FullName + " does not exist, cannot read keys from it.");

        // This constructor closes the reader it opens, while the TextReader constructor leaves the
        // caller's reader open.
        using (StreamReader reader = fileWithPrivatePublicKey.OpenText())
            this.InitializeRsa(reader);
    }

    protected RsaService(TextReader readPrivatePublicKeyFrom)
    {
        if (readPrivatePublicKeyFrom == null) throw new ArgumentNullException("readPrivatePublicKeyFrom");

        this.InitializeRsa(readPrivatePublicKeyFrom);
    }

    protected RsaService(string privatePublicKey)
    {
        if (string.IsNullOrEmpty(privatePublicKey)) throw new ArgumentNullException("privatePublicKey");

        using (StringReader reader = new StringReader(privatePublicKey))
            this.InitializeRsa(reader);
    }

    /// <summary>
    /// The loaded document decides what works: a public-only key can verify signatures but cannot
    /// sign.
    /// </summary>
    private void InitializeRsa(TextReader readFrom)
    {
        XmlSerializer reader = new XmlSerializer(typeof(RSAParameters));
        var keys = (RSAParameters)reader.Deserialize(readFrom);
        this._rsa = RSA.Create();
        this._rsa.KeySize = LicenseConstants.KeySize;
        this._rsa.ImportParameters(keys);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls harmless, since only the first one disposes _rsa.
        if (!this.disposedValue)
        {
            if (disposing)
            {
                this._rsa.Dispose();
            }

            this.disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}

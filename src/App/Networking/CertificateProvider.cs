using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace App.Networking
{
    /// <summary>
    /// The proxy's own certificate authority: a root made once and kept in the settings (Cert and
    /// CertKey, base64) and, per host, a certificate signed by it that the proxy shows the client
    /// when it decrypts a tunnel.
    /// </summary>
    public static class CertificateProvider
    {
        private const string RootName = "CN=Articles Capture Root, O=Articles";

        private static readonly object sync = new object();

        private static readonly SecureRandom random = new SecureRandom();

        private static readonly Dictionary<string, X509Certificate2> issued = new Dictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        private static Org.BouncyCastle.X509.X509Certificate root;

        private static AsymmetricKeyParameter rootKey;

        private static X509Certificate2 rootCertificate;

        /// <summary>
        /// Raised when a server's certificate has errors; a handler's ForceValid accepts it.
        /// </summary>
        public static event EventHandler<CertificateValidationEventArgs> ValidateServerCertificate;

        /// <summary>
        /// Whether a root is in memory.
        /// </summary>
        public static bool HasCertificate()
        {
            return rootCertificate != null;
        }

        /// <summary>
        /// Whether the settings hold a root (Cert and CertKey).
        /// </summary>
        public static bool IsConfigured()
        {
            Brisato.Settings settings = GetSettings();
            return settings != null && !string.IsNullOrEmpty(settings.Cert) && !string.IsNullOrEmpty(settings.CertKey);
        }

        private static Brisato.Settings GetSettings()
        {
            try
            {
                return Brisato.Settings.Default;
            }
            catch (Exception ex)
            {
                AppRuntime.Log.Write("The settings are not available, the root certificate is kept in memory: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Whether the root is among the current user's trusted roots.
        /// </summary>
        public static bool IsTrusted()
        {
            X509Certificate2 certificate = GetRootCertificate();
            X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                return store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The root certificate (public part), made on first use.
        /// </summary>
        public static X509Certificate2 GetRootCertificate()
        {
            lock (sync)
            {
                EnsureRoot();
                return rootCertificate;
            }
        }

        /// <summary>
        /// Uses a saved root: certificate and private key (PKCS#8) as base64. Returns false when
        /// they do not load; a new root is then made.
        /// </summary>
        private static bool LoadRoot(string certificate, string key)
        {
            if (string.IsNullOrEmpty(certificate) || string.IsNullOrEmpty(key))
            {
                return false;
            }
            try
            {
                Org.BouncyCastle.X509.X509Certificate loaded = new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificate));
                AsymmetricKeyParameter loadedKey = PrivateKeyFactory.CreateKey(Convert.FromBase64String(key));
                lock (sync)
                {
                    root = loaded;
                    rootKey = loadedKey;
                    rootCertificate = new X509Certificate2(loaded.GetEncoded());
                    issued.Clear();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppRuntime.Log.Write("The saved root certificate does not load: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A certificate for the host (a name or an address) signed by the root, with its private
        /// key.
        /// </summary>
        public static X509Certificate2 FindCertificate(string host)
        {
            lock (sync)
            {
                X509Certificate2 certificate;
                if (issued.TryGetValue(host, out certificate))
                {
                    return certificate;
                }
                EnsureRoot();
                AsymmetricCipherKeyPair pair = NewKeyPair();
                X509V3CertificateGenerator generator = NewGenerator(new X509Name("CN=" + host + ", O=Articles"), pair, 2);
                generator.SetIssuerDN(root.SubjectDN);
                generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));
                generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.id_kp_serverAuth));
                IPAddress address;
                GeneralName name = IPAddress.TryParse(host, out address) ? new GeneralName(GeneralName.IPAddress, host) : new GeneralName(GeneralName.DnsName, host);
                generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(name));
                Org.BouncyCastle.X509.X509Certificate leaf = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", rootKey, random));
                certificate = WithPrivateKey(leaf, pair.Private);
                issued[host] = certificate;
                return certificate;
            }
        }

        /// <summary>
        /// Decides on a server certificate: accepted without errors, else as a
        /// ValidateServerCertificate handler says.
        /// </summary>
        internal static bool AcceptServerCertificate(ProxySession session, string host, System.Security.Cryptography.X509Certificates.X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            EventHandler<CertificateValidationEventArgs> handler = ValidateServerCertificate;
            if (handler == null)
            {
                AppRuntime.Log.Write("The certificate of {0} is refused: {1}", host, errors);
                return false;
            }
            CertificateValidationEventArgs args = new CertificateValidationEventArgs(session, host, certificate, chain, errors);
            handler(null, args);
            return args.Result() == ErrorKind.ForceValid;
        }

        /// <summary>
        /// Loads the root from the settings, or makes one and puts it there (written with the
        /// settings file).
        /// </summary>
        private static void EnsureRoot()
        {
            if (rootKey != null)
            {
                return;
            }
            Brisato.Settings settings = GetSettings();
            if (settings != null && LoadRoot(settings.Cert, settings.CertKey))
            {
                return;
            }
            AsymmetricCipherKeyPair pair = NewKeyPair();
            X509Name subject = new X509Name(RootName);
            X509V3CertificateGenerator generator = NewGenerator(subject, pair, 10);
            generator.SetIssuerDN(subject);
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(0));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign | KeyUsage.DigitalSignature));
            root = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));
            rootKey = pair.Private;
            rootCertificate = new X509Certificate2(root.GetEncoded());
            if (settings != null)
            {
                settings.Cert = Convert.ToBase64String(root.GetEncoded());
                settings.CertKey = Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(rootKey).GetDerEncoded());
            }
        }

        private static AsymmetricCipherKeyPair NewKeyPair()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 2048));
            return generator.GenerateKeyPair();
        }

        private static X509V3CertificateGenerator NewGenerator(X509Name subject, AsymmetricCipherKeyPair pair, int years)
        {
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
            generator.SetSubjectDN(subject);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-2));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(years));
            generator.SetPublicKey(pair.Public);
            return generator;
        }

        /// <summary>
        /// Joins certificate and key through PKCS#12, the form X509Certificate2 loads a private
        /// key from on both .NET and Mono.
        /// </summary>
        private static X509Certificate2 WithPrivateKey(Org.BouncyCastle.X509.X509Certificate certificate, AsymmetricKeyParameter key)
        {
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            X509CertificateEntry entry = new X509CertificateEntry(certificate);
            store.SetKeyEntry("leaf", new AsymmetricKeyEntry(key), new X509CertificateEntry[] { entry, new X509CertificateEntry(root) });
            using (MemoryStream data = new MemoryStream())
            {
                char[] password = "leaf".ToCharArray();
                store.Save(data, password, random);
                return new X509Certificate2(data.ToArray(), "leaf", X509KeyStorageFlags.Exportable | X509KeyStorageFlags.UserKeySet);
            }
        }
    }
}

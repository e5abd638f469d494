using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace CALDEZO.Packager
{
	/// <summary>
	/// Builds an update package (.zbdpkg): a zip archive holding the configuration's XML as
	/// network.netcfg and its RSA SHA-256 signature, made with PrivateKey, as network.netcfg.sig.
	/// </summary>
	public class NetworkPackager
	{
		/// <summary>
		/// The PEM file of the RSA private key that signs the package.
		/// </summary>
		public FileInfo PrivateKey { get; set; }

		public void Package(NetworkConfig config, FileInfo packageFile)
		{
			byte[] data = Encoding.UTF8.GetBytes(config.ToString());

			// a PKCS#8 key reads as the private key, a traditional RSA key as the key pair
			object pem;
			using(StreamReader reader = PrivateKey.OpenText())
			{
				pem = new PemReader(reader).ReadObject();
			}
			AsymmetricKeyParameter key = pem is AsymmetricCipherKeyPair ? ((AsymmetricCipherKeyPair)pem).Private : (AsymmetricKeyParameter)pem;
			ISigner signer = SignerUtilities.GetSigner("SHA256withRSA");
			signer.Init(true, key);
			signer.BlockUpdate(data, 0, data.Length);
			byte[] signature = signer.GenerateSignature();

			using(Stream stream = packageFile.Create())
			using(ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
			{
				WriteEntry(archive, "network.netcfg", data);
				WriteEntry(archive, "network.netcfg.sig", signature);
			}
		}

		private static void WriteEntry(ZipArchive archive, string name, byte[] data)
		{
			using(Stream entry = archive.CreateEntry(name).Open())
			{
				entry.Write(data, 0, data.Length);
			}
		}
	}
}

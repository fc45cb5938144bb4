/*
 * Unlocks a streaming importer by RSA-encrypting a 16-byte key with the public key the importer
 * reports, then passing the ciphertext to its Enable call.
 */
using System.Security.Cryptography;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	public class EnableWPL
	{
		#region Public function
		public EnableWPL(Agilent.SignalStudio.Data.WPLStreamingImporter importer)
		{
			RSAParameters importedPublicKey = importer.GetLicenseInfo();
			RSACryptoServiceProvider rsa=new RSACryptoServiceProvider ();
			rsa.ImportParameters(importedPublicKey);

			int keylen=16;
			// Unlock key bytes: placeholder, to be supplied
			byte[] left=new byte[keylen];

			// The second argument false selects PKCS#1 v1.5 padding rather than OAEP.
			importer.Enable(rsa.Encrypt(left, false));
		}
		#endregion
	}
}

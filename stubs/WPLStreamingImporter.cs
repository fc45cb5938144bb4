// Stand-in for the outside waveform file importer. The real one opens files only once Enable
// hands it its unlock key, which is not in this source, so this one stays locked: Enable decrypts
// what it is given and unlocks nothing, Open refuses every file, and the readers answer as a
// closed importer.
using System.Security.Cryptography;

namespace Agilent.SignalStudio.Data
{
	public class WPLStreamingImporter
	{
		public RSAParameters GetLicenseInfo()
		{
			return _rsa.ExportParameters(false);
		}

		public void Enable(byte[] encryptedKey)
		{
			_rsa.Decrypt(encryptedKey, RSAEncryptionPadding.Pkcs1);
		}

		public bool Open(string fileName)
		{
			return false;
		}

		public void Close()
		{
		}

		public int GetNMarker()
		{
			return 0;
		}

		public long GetIQDataLen()
		{
			return 0;
		}

		public int GetIQData(double[] I, double[] Q, int offset, int length)
		{
			return 0;
		}

		public int GetMarkers(byte[] markers, int offset, int length)
		{
			return 0;
		}

		public string GetOptionString(int maxLength)
		{
			return null;
		}

		public int GetOptionRaw()
		{
			return -1;
		}

		private RSA _rsa = RSA.Create();
	}
}

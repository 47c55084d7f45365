// Stand-in for Jcs.Tiger: the Tiger hash (192-bit) as a HashAlgorithm, handing the work to BouncyCastle's TigerDigest.
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Digests;

namespace Jcs.Tiger
{
	public class Tiger64 : HashAlgorithm
	{
		private readonly TigerDigest digest = new TigerDigest();

		public Tiger64()
		{
			HashSizeValue = 192;
		}

		public override void Initialize()
		{
			digest.Reset();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			digest.BlockUpdate(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			byte[] result = new byte[digest.GetDigestSize()];
			digest.DoFinal(result, 0);
			return result;
		}
	}
}

// Stand-in for a pass card, a Mifare Classic 1K: an image file of 64 blocks of 16 bytes; the sector
// trailers (blocks 3, 7, ..., 63) hold key A in their first 6 bytes. A reader relays the PC/SC
// commands to it: FF 82 load a key, FF 86 authenticate a block with key A, FF B0 read, FF D6 write.
// Reading and writing need the block's sector authenticated; a write changes the image and its file.
using System;
using System.IO;
using System.Linq;

namespace StandIn
{
	public class MifareCard
	{
		static readonly byte[] ok = { 0x90, 0x00 }, failed = { 0x63, 0x00 }, denied = { 0x69, 0x82 }, unknown = { 0x6D, 0x00 };
		readonly string file;
		readonly byte[] image;
		int sector = -1;

		MifareCard (string file)
		{
			this.file = file;
			image = File.ReadAllBytes (file);
			if (image.Length != 1024)
				throw new ArgumentException (file + " is not a 1K card image");
		}

		public static MifareCard Current { get; private set; }

		/// <summary>Raised when a card comes (true) or goes (false).</summary>
		public static event Action<bool> Changed;

		public static readonly byte[] Atr = { 0x3B, 0x8F, 0x80, 0x01, 0x80, 0x4F, 0x0C, 0xA0, 0x00, 0x00, 0x03, 0x06, 0x03, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x6A };

		public static void Put (string file)
		{
			Current = new MifareCard (file);
			Changed?.Invoke (true);
		}

		public static void Take ()
		{
			Current = null;
			Changed?.Invoke (false);
		}

		/// <summary>A command from a reader whose key store is keys; the answer is data and status.</summary>
		public static byte[] Transmit (byte[][] keys, byte[] apdu)
		{
			var card = Current;
			if (card == null || apdu.Length < 5 || apdu [0] != 0xFF)
				return failed;
			int block = apdu [3];
			switch (apdu [1]) {
			case 0x82:
				if (apdu [3] >= keys.Length || apdu.Length < 11)
					return failed;
				keys [apdu [3]] = apdu.Skip (5).Take (6).ToArray ();
				return ok;
			case 0x86:
				if (apdu.Length < 10 || apdu [9] >= keys.Length || keys [apdu [9]] == null || apdu [7] > 63)
					return failed;
				block = apdu [7];
				var key = card.image.Skip ((block / 4 * 4 + 3) * 16).Take (6);
				card.sector = key.SequenceEqual (keys [apdu [9]]) ? block / 4 : -1;
				return card.sector < 0 ? failed : ok;
			case 0xB0:
				int n = apdu [4] == 0 ? 16 : apdu [4];
				if (!card.Authenticated (block, n))
					return denied;
				return card.image.Skip (block * 16).Take (n).Concat (ok).ToArray ();
			case 0xD6:
				if (apdu.Length < 21 || !card.Authenticated (block, 16) || block % 4 == 3)
					return denied;
				Array.Copy (apdu, 5, card.image, block * 16, 16);
				File.WriteAllBytes (card.file, card.image);
				return ok;
			default:
				return unknown;
			}
		}

		bool Authenticated (int block, int length)
		{
			int last = block + (length + 15) / 16 - 1;
			return sector >= 0 && block / 4 == sector && last / 4 == sector && last < 64;
		}
	}
}

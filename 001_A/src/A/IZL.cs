using System;
using System.Linq;
using System.Text;

namespace A
{
	// Decodes hex encoded content that starts with a known prefix by
	// xoring it with a repeating key.
	internal sealed class IZL
	{
		private System.Text.StringBuilder buffer;
		//	The 'cypher'.
		private byte[] key;
		//	The prefix that marks encoded content.
		private string prefix;

		public IZL()
		{
			;
		}

		public IZL(string value)
		{
			this.I(value);
		}

		// The prefix.
		public string J
		{
			get
			{
				return (this.prefix);
			}
		}

		internal void I(string value)
		{
			this.prefix = string.Empty;
			int separator = value.IndexOfAny(OJK.N(124251).ToCharArray());
			// A separator at index 0, a missing one, or one at the end (empty key) leaves the
			// prefix empty, so Decrypt returns all input unchanged.
			if (separator < 1 || separator == value.Length - 1)
			{
				return;
			}

			this.prefix = value.Substring(0, separator);
			this.key = System.Text.Encoding.UTF8.GetBytes(value.Substring(separator + 1));
			this.buffer = new System.Text.StringBuilder();
		}

		private byte[] HexToBytes(string hex)
		{
			// Empty or odd-length hex gives null, so Decrypt fails on data.Length, logs the error
			// and returns the input with success false.
			if (hex.Length < 1 || hex.Length % 2 != 0)
			{
				return null;
			}

			byte[] bytes = new byte[hex.Length / 2];

			for (int i = 0; i < bytes.Length; i++)
			{
				int high = OJK.N(124264).IndexOf(hex[i * 2]);
				int low = OJK.N(124264).IndexOf(hex[1 + i * 2]);

				if (high < 0 || low < 0)
				{
					bytes[i] = 0;
				}
				else
				{
					bytes[i] = (byte)(((high & 0x0f) << 4) + (low & 0x0f));
				}
			}
			return bytes;
		}

		internal string Decrypt(string input, out bool success)
		{
			success = false;
			try
			{
				if (string.IsNullOrEmpty(this.prefix))
				{
					success = true;
					return input;
				}
				if (!input.StartsWith(this.prefix))
				{
					return input;
				}
				this.buffer.Clear();
				byte[] data = this.HexToBytes(input.Substring(this.prefix.Length));
				for (int i = 0; i < data.Length; i++)
				{
					// The key index wraps: with a 3-byte key, data byte 3 is xored with key byte 0
					// again.
					this.buffer.Append((char)((data[i] ^ this.key[i % this.key.Length]) & 0xff));
				}
				success = true;
				return this.buffer.ToString();
			}
			catch (System.Exception error)
			{
				YK.G(error);
				success = false;
				return input;
			}
		}
	}
}

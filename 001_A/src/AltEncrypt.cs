/*
 * Encrypts and decrypts byte streams with a 32-round block cipher that works on pairs of 32-bit
 * words, using a 128-bit key folded from a passphrase. EncryptStream writes the plaintext length
 * as a 4-byte prefix, zero-pads each chunk to whole 8-byte blocks and runs Crypt over it.
 * DecryptStream reads that prefix, checks the remaining length against RequiredSize, reverses each
 * chunk with Decrypt and drops the padding from the last one. EncryptionHelper builds the
 * passphrase from a URI and keeps a case-insensitive table of alternate URLs.
 */
using System;
using System.IO;
using System.Security;
using System.Text;

	internal class CoffeeEncryption
	{
		const int CYCLES = 32;
		/// <summary>
		/// 1024 &lt;&lt; 4 = 16384 bytes, or 4096 uints, which is an even count, so Crypt and
		/// Decrypt never skip a whole chunk.
		/// </summary>
		const int bufsize = 1024 << 4;

		/// <summary>
		/// Four key words filled by Passphrase and read by both directions, so one instance
		/// decrypts what it encrypted.
		/// </summary>
		readonly uint [] _key = new uint [ 4 ];

		internal CoffeeEncryption ( string passphrase )
		{
			Passphrase ( passphrase );
		}

		public void Crypt ( uint [] data )
		{
			uint seed = 13, sum, y, z, e;
			const uint delta = 0x9E3779B9;

			// An odd word count leaves the data unchanged rather than throwing.
			if ( ( data.Length & 1 ) == 1 )
				return;

			for ( int i = 0 ; i < data.Length ; i += 2 )
			{
				// The seed starts at 13 on every call and steps by 27 modulo 31456 per block (13,
				// 40, 67, ...); Decrypt walks the same sequence, so both sides must start each
				// chunk at block 0.
				y = data [ i ] ^ seed;
				z = data [ i + 1 ];

				for ( sum = 0, e = CYCLES ; e-- > 0 ; )
				{
					// + binds tighter than ^, so this is ((z<<4 ^ z>>5) + z) ^ (sum + key word);
					// the key word comes from the low two bits of sum here and from bits 11-12
					// after sum moves on.
					y += ( ( z << 4 ) ^ ( z >> 5 ) ) + z ^ sum + _key [ ( int )sum & 3 ];
					sum += delta;
					z += ( ( y << 4 ) ^ ( y >> 5 ) ) + y ^ sum + _key [ ( int )( ( sum >> 11 ) & 3 ) ];
				}
				data [ i ] = y;
				data [ i + 1 ] = z;

				seed = ( seed + 27 ) % 31456;
			}
		}

		/// <summary>
		/// Peeks at the 4-byte length prefix and rewinds, so the stream must be seekable; it
		/// returns 0 when fewer than 4 bytes remain.
		/// </summary>
		public int DataSize ( Stream text )
		{
			byte [] buffer = new byte [ 4 ];
			int r = text.Read ( buffer, 0, 4 );
			text.Position -= r;
			return ( 4 != r ) ? 0 : BitConverter.ToInt32 ( buffer, 0 );
		}

		public void Decrypt ( uint [] data )
		{
			uint seed = 13, sum, y, z, e;
			const uint bump = 0x9E3779B9;

			if ( ( data.Length & 1 ) == 1 )
				return;

			for ( int i = 0 ; i < data.Length ; i += 2 )
			{
				y = data [ i ];
				z = data [ i + 1 ];

				// sum starts at 32 × the constant, truncated to 32 bits, which is where Crypt's
				// sum ends, and it counts back down, so the rounds are undone in reverse order.
				for ( e = 32, sum = ( uint )( ( ( long )CYCLES * bump ) & 0xFFFFFFFF ) ; e-- > 0 ; )
				{
					z -= ( ( y << 4 ) ^ ( y >> 5 ) ) + y ^ sum + _key [ ( int )( ( sum >> 11 ) & 3 ) ];
					sum -= bump;
					y -= ( ( z << 4 ) ^ ( z >> 5 ) ) + z ^ sum + _key [ ( int )sum & 3 ];
				}
				// The seed XOR comes after the rounds are undone, mirroring Crypt, which applies
				// it before them.
				data [ i ] = y ^ seed;
				data [ i + 1 ] = z;

				seed = ( seed + 27 ) % 31456;
			}
		}

		public void DecryptStream ( Stream cyphertext, Stream plaintext )
		{
			int r;
			int size = 0;
			byte [] buffer = new byte [ 4 ];

			if ( 4 != ( size = cyphertext.Read ( buffer, 0, 4 ) ) )
			{
				Log.Warning ( "Invalid data: 4 bytes expected, {0:D} read.", size );
				throw new SecurityException ( "Invalid datastream" );
			}
			int datasize = BitConverter.ToInt32 ( buffer, 0 );
			int packed_length = RequiredSize ( datasize );

			// Example: a prefix of 13 gives RequiredSize 16, so exactly 16 bytes must follow; any
			// other length throws before anything is written.
			if ( packed_length != ( int )( cyphertext.Length - cyphertext.Position ) )
			{
				Log.Warning ( "Invalid stream: size {0:D}. expected {1:D} got {2:D}.", datasize, packed_length, ( int )( cyphertext.Length - cyphertext.Position ) );
				throw new SecurityException ( "Invalid datastream" );
			}

			byte [] packed_data = new byte [ bufsize ];
			uint [] unpacked = new uint [ bufsize / sizeof ( uint ) ];

			try
			{
				while ( packed_length > 0 && ( size = cyphertext.Read ( packed_data, 0, packed_length < bufsize ? packed_length : bufsize ) ) != 0 )
				{
					packed_length -= size;

					// Block count rounded up: size 13 gives 1 + 1 = 2 blocks, so 16 bytes are
					// copied.
					r = ( size >> 3 ) + ( ( ( size % 8 ) == 0 ) ? 0 : 1 );
					Buffer.BlockCopy ( packed_data, 0, unpacked, 0, r << 3 );
					Decrypt ( unpacked );
					Buffer.BlockCopy ( unpacked, 0, packed_data, 0, r << 3 );

					// Once less than a full chunk remains, only datasize bytes are written, so the
					// zero padding is dropped; datasize counts down by whole chunks.
					plaintext.Write ( packed_data, 0, ( datasize < bufsize ? datasize : ( r << 3 ) ) );
					datasize -= bufsize;
				}
			}
			finally
			{
				// The finally block wipes both buffers even when a read or write throws.
				Array.Clear ( packed_data, 0, bufsize );
				Array.Clear ( unpacked, 0, bufsize / sizeof ( uint ) );
				packed_data = null;
				unpacked = null;
			}
		}

		public void EncryptStream ( Stream plaintext, Stream cyphertext )
		{
			int r;
			int size = 0;
			// The length runs from the current position to the end and is stored in BitConverter's
			// platform byte order.
			int datasize = ( int )( plaintext.Length - plaintext.Position );
			cyphertext.Write ( BitConverter.GetBytes ( datasize ), 0, 4 );

			byte [] buffer = new byte [ bufsize ];
			uint [] packed = new uint [ bufsize / sizeof ( uint ) ];

			try
			{
				while ( datasize > 0 && ( size = plaintext.Read ( buffer, 0, datasize < bufsize ? datasize : bufsize ) ) != 0 )
				{
					// Zeroing the tail makes the padding of the last partial block zeros, not
					// bytes left over from the previous chunk.
					if ( size < bufsize )
						Array.Clear ( buffer, size, bufsize - size );
					datasize -= size;

					r = ( size >> 3 ) + ( ( ( size % 8 ) == 0 ) ? 0 : 1 );
					Buffer.BlockCopy ( buffer, 0, packed, 0, r << 3 );
					Crypt ( packed );
					Buffer.BlockCopy ( packed, 0, buffer, 0, r << 3 );

					cyphertext.Write ( buffer, 0, r << 3 );
				}
			}
			finally
			{
				Array.Clear ( buffer, 0, bufsize );
				Array.Clear ( packed, 0, bufsize / sizeof ( uint ) );
				buffer = null;
				packed = null;
			}
		}

		public static bool IsSizeValid ( int datasize )
		{
			// True only for multiples of 8.
			return 0 == ( datasize & 7 );
		}

		void Passphrase ( string passphrase )
		{
			int i = 0;
			Array.Clear ( _key, 0, 4 );
			char cc;
			byte c;
			// Only lowercased letters, digits, underscores and spaces count, and runs of spaces
			// collapse to one.
			char [] cccs = passphrase.ToLower ().ToCharArray ();
			for ( int j = 0 ; j < cccs.Length ; j++ )
			{
				cc = cccs [ j ];
				if ( char.IsLetterOrDigit ( cc ) || cc.Equals ( '_' ) || cc.Equals ( ' ' ) )
				{
					if ( cc.Equals ( ' ' ) )
						if ( j > 0 && cccs [ j - 1 ].Equals ( ' ' ) )
							continue;
					// Character i goes into byte i&3 of word (i&15)>>2; after 16 characters it
					// wraps around and mixes with the byte already there.
					int shift = ( i & 3 ) << 3;
					int mask = 255 << shift;

					// apply a simple bitwise shuffle operation
					c = ( byte )( ( _key [ ( i & 15 ) >> 2 ] & mask ) >> shift );
					// On the first pass the old byte is 0, so the byte is just the character code;
					// 'a' at index 0 puts 0x61 in the low byte of word 0.
					c = ( byte ) ( ( ( c << 1 ) ^ ( c >> 1 ) ) ^ ( byte )cc );

					// clear and reset the seed byte
					_key [ ( ( i & 15 ) >> 2 ) ] &= ~ ( ( uint )mask );

					// load bytes into 32 bit seeds
					int c_c = c;
					c_c <<= shift;
					c_c &= mask;
					c_c |= ( int )( _key [ ( ( i & 15 ) >> 2 ) ] );
					_key [ ( ( i & 15 ) >> 2 ) ] = ( uint )c_c;

					++i;
				}
			}

			// A passphrase with no accepted characters is rejected.
			if ( i < 1 )
			{
				Log.Warning ( "Passphrase is too short" );
				throw new SecurityException ( "Invalid passphrase" );
			}
		}

		public static int RequiredSize ( int datasize )
		{
			// Rounds up to a multiple of 8: 13 gives 16, 16 stays 16, and 0 gives 0.
			return ( ( ( datasize >> 3 ) + ( ( ( datasize % 8 ) == 0 ) ? 0 : 1 ) ) << 3 );
		}
	}

	internal static class EncryptionHelper
	{
        static EncryptionHelper ()
        {
			// Keys match regardless of case.
			alternates = new System.Collections.Generic.Dictionary<string, string> ( StringComparer.InvariantCultureIgnoreCase );
        }

		static System.Collections.Generic.Dictionary<string, string> alternates;

		/// <summary>
		/// A blank key is ignored; the value must be an absolute URI or "NONE", null removes the
		/// entry, and an invalid value is logged and leaves any existing entry as it was.
		/// </summary>
		internal static void SetAlternate ( string key, string value )
		{
			if ( string.IsNullOrWhiteSpace ( key ) )
				return;
			Uri uri;

			if ( null != value && value != "NONE" && !Uri.TryCreate ( value, UriKind.Absolute, out uri ) )
			{
				Log.Error ( "[{0}] has an invalid alternate ({1}).", key, value );
				return;
			} 

			if ( null == value )
			{
				if ( alternates.ContainsKey ( key ) )
					alternates.Remove ( key );
			} else
			{
				alternates [ key ] = value;
			}
		}
		internal static string GetAlternateUrl ( string key )
		{
			if ( !string.IsNullOrEmpty ( key ) )
				if ( alternates.ContainsKey ( key ) )
					return alternates [ key ];
			return null;
		}

		static string GetPassPhrase ( Uri uri )
		{
			return string.Format ( "PASSPHRASE_PLACEHOLDER.{0}://{1}", uri.Scheme, uri.Authority );
		}

		internal static void Decrypt ( Stream input, Stream output, Uri uri )
		{
			var decrypter = new CoffeeEncryption ( GetPassPhrase ( uri ) );
			decrypter.DecryptStream ( input, output );
		}
		internal static void Encrypt ( Stream input, Stream output, Uri uri )
		{
			var encrypter = new CoffeeEncryption ( GetPassPhrase ( uri ) );
			encrypter.EncryptStream ( input, output );
		}
        /// <summary>
        /// The result starts with the 4-byte length prefix, followed by the padded ciphertext.
        /// </summary>
        internal static byte [] Encrypt ( byte [] input, Uri uri )
        {
            var enc = new CoffeeEncryption ( GetPassPhrase ( uri ) );
            MemoryStream ms = new MemoryStream ( input ), os = new MemoryStream ();
            enc.EncryptStream ( ms, os );
            return os.ToArray ();
        }
	}

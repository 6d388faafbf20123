/*
 * Set splits an encoded string at its first separator into a key prefix and the remaining text,
 * whose UTF-8 bytes become a repeating XOR key. DoDecode accepts only input that starts with that
 * prefix, turns the rest into bytes two characters at a time through Decode, and XORs each byte
 * with the key byte at the same position modulo the key length. Until Set has produced a key,
 * DoDecode returns its input unchanged and reports it as decoded.
 */
using System;
using A;

namespace Pond.Shared.Formatters {
    internal sealed class Simplicity {
        string key;
        byte[] keyBytes;
        System.Text.StringBuilder decoded;

        public Simplicity() { }

        public Simplicity(string encodedString)
        {
            Set(encodedString);
        }

        public string Key { get { return key; } }

        internal void Set(string encodedString)
        {
            //keep the key blank if there is no encoded string
            key = string.Empty;

            //1 or more chars, followed by a separator, followed by 1 or more chars
            int idx = encodedString.IndexOfAny(GPO.O(495312).ToCharArray());

            // IndexOfAny gives -1 when no separator is present, so that case is rejected along
            // with a leading separator; for a 5-character string, a separator at index 4 is
            // rejected too.
            if (idx < 1 || idx == encodedString.Length - 1)
            {
                return;
            }

            key = encodedString.Substring(0, idx);
            keyBytes = System.Text.Encoding.UTF8.GetBytes(encodedString.Substring(idx + 1));
            // One builder is shared across DoDecode calls and cleared on each one.
            decoded = new System.Text.StringBuilder();
        }

        byte[] Decode(string hexString)
        {
            // Empty or odd-length input gives null; in DoDecode, data.Length then throws, and the
            // catch returns the input with wasDecoded false.
            if (hexString.Length < 1 || hexString.Length % 2 != 0)
            {
                return null;
            }

            byte[] decodedByteArray = new byte[hexString.Length / 2];

            for (int i = 0; i < decodedByteArray.Length; i++)
            {
                int byteVal1 = GPO.O(495325).IndexOf(hexString[i * 2]),
                    byteVal2 = GPO.O(495325).IndexOf(hexString[1 + i * 2]);

                // A character missing from the lookup string yields a zero byte instead of an
                // error.
                if (byteVal1 < 0 || byteVal2 < 0)
                {
                    decodedByteArray[i] = 0;
                }
                else
                {
                    // Each character's position in the lookup string supplies four bits; for
                    // example, positions 3 and 12 give (3 << 4) + 12 = 60.
                    decodedByteArray[i] = (byte)(((byteVal1 & 0xf) << 4) + (byteVal2 & 0xf));
                }
            }

            return decodedByteArray;
        }

        internal string DoDecode(string inputString, out bool wasDecoded)
        {
            wasDecoded = false;

            try
            {
                // This branch also covers an instance whose Set never ran, where key is still
                // null.
                if (string.IsNullOrEmpty(key))
                {
                    // if there is no key then the string can't be properly processed
                    wasDecoded = true;
                    return inputString;
                }

                // Input without the key prefix is returned untouched with wasDecoded false.
                if (!inputString.StartsWith(key))
                {
                    return inputString;
                }

                decoded.Clear();

                byte[] data = Decode(inputString.Substring(key.Length));

                for (int i = 0; i < data.Length; i++)
                {
                    // Each output character carries one byte, from 0 to 255. With a 3-byte key,
                    // data byte 4 uses key byte 1, and a data byte of 5 XOR a key byte of 3 gives
                    // character 6.
                    decoded.Append((char)((data[i] ^ keyBytes[i % keyBytes.Length]) & 0xff));
                }

                wasDecoded = true;

                return decoded.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while decoding, including an odd-length payload, returns the input
                // unchanged with wasDecoded false.
                QXL.G(ex);

                wasDecoded = false;

                return inputString;
            }
        }
    }
}

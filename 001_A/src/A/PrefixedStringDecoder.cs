/*
 * Reverses a hex-and-XOR encoding for strings that carry a configured prefix and leaves other
 * strings as they are. Initialize splits a setting at its first plus sign into the prefix and a
 * UTF-8 key. Decode strips the prefix, turns the rest into bytes with FromHex and XORs them with
 * the repeating key, reusing one StringBuilder per instance.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace A 
{
    internal sealed class PrefixedStringDecoder 
    {
        private StringBuilder builder; 
        private byte[] key; 
        private string prefix; 
        public PrefixedStringDecoder() 
        { 
        }
        public PrefixedStringDecoder(string setting) 
        { 
            this.Initialize(setting); 
        }
        public string Prefix 
        { 
            get { return this.prefix; } 
        }
        internal void Initialize(string setting) 
        { 
            this.prefix = string.Empty; 
            int 
            separator = setting.IndexOfAny(@"+".ToCharArray()); 
            // With no separator, a separator at index 0 or one at the end, the prefix stays empty
            // and no key is set, which puts Decode in pass-through mode. For example, "pre+key"
            // gives prefix "pre" and the key bytes of "key".
            if(separator < 1 || separator == (setting.Length - 1)) 
            { 
                return; 
            } 
            this.prefix = setting.Substring(0, separator); 
            this.key = System.Text.Encoding.UTF8.GetBytes(setting.Substring(separator+1)); 
            this.builder = new StringBuilder();
        }
        private byte[] FromHex(string hex) 
        { 
            if(hex.Length < 1 || hex.Length % 2 != 0) 
            { 
                return null; 
            }  
            byte[] 
            bytes = new byte[hex.Length / 2]; 
            for(int 
                index = 0; index < bytes.Length; index++) 
            { 
                int 
                high = @"0123456789abcdef".IndexOf(hex[index * 2]), 
                low = @"0123456789abcdef".IndexOf(hex[1 + (index * 2)]); 
                // Only lowercase hex digits are recognised, so an uppercase or other character
                // turns that pair into a zero byte instead of failing.
                if(high < 0 || low < 0) 
                { 
                    bytes[index] = 0; 
                }
                else 
                { 
                    bytes[index] = (byte)(((high & 0x0f) << 4) + (low & 0x0f)); 
                } 
            } 
            return bytes; 
        }
        internal string Decode(string value, out bool decoded) 
        { 
            decoded = false; 
            try 
            { 
                if(string.IsNullOrEmpty(this.prefix)) 
                { 
                    decoded = true; 
                    return value; 
                } 
                if(!value.StartsWith(this.prefix)) 
                { 
                    return value; 
                } 
                this.builder.Clear(); 
                byte[] 
                bytes = this.FromHex(value.Substring(this.prefix.Length)); 
                for(int 
                    index = 0; index < bytes.Length; index++) 
                { 
                    // Each byte becomes one char in the 0-255 range, e.g. hex 41 with key byte 01
                    // gives 0x40, which is '@'.
                    this.builder.Append((char)((bytes[index] ^ this.key[index % this.key.Length]) & 0xff)); 
                } 
                decoded = true; 
                return this.builder.ToString();
            } 
            catch(Exception 
                exception) 
            { 
                CZ.H(exception);
                decoded = false; 
                return value; 
            }
        }    
    }
}

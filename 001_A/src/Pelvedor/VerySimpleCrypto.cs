/*
 * Reverses an XOR encoding of strings that start with a configured marker. The rest of such a
 * string is hex text whose bytes are XOR-ed with the repeating key bytes. Until a valid key is
 * set, Decrypt returns every input unchanged and reports success. One StringBuilder is reused
 * across Decrypt calls.
 */
using System;
using System.Text;

namespace Pelvedor
{
class VerySimpleCrypto
{
    /* ---------------------------------------------------------------------
       Marked strings consist of a marker followed by hex encoded data.
       The data is XOR-ed with the key; the marker and key are set as
       "marker<separator>key", where the separator is one of / \ | , ; :
       ----------------------------------------------------------------------- */

    StringBuilder  builder;
    byte[] cryptkey;
    string marker;

    public string Marker
    {
        get { return marker; }
    }

    public VerySimpleCrypto()
    {
    }

    public VerySimpleCrypto(string pwd)
    {
        SetKey( pwd );
    }

    /// <summary>
    /// Splits at the first separator, so "ab|k" gives marker "ab" and key "k". A missing, leading
    /// or trailing separator leaves the marker empty.
    /// </summary>
    internal void SetKey(string key){
        marker = string.Empty;

        int pos = key.IndexOfAny(@"/\|,;:".ToCharArray());
        if ( pos < 1 || pos == key.Length - 1)
            return;

        marker = key.Substring(0, pos);
        cryptkey = System.Text.Encoding.UTF8.GetBytes( key.Substring(pos + 1) );
        builder = new StringBuilder();
    }


    byte[] fromHex(string hex)
    {
        if (hex.Length < 1 || hex.Length % 2 != 0)
            return null;

        byte[] raw = new byte[hex.Length / 2];
        for (int i = 0; i < raw.Length; i++)
        {
            // Uppercase digits sit 16 places later in the lookup text and & 0xF maps them back, so
            // 'B' at 27 becomes 11. An invalid pair becomes byte 0.
            int high = "0123456789abcdef0123456789ABCDEF".IndexOf(hex[i * 2]);
            int low = "0123456789abcdef0123456789ABCDEF".IndexOf(hex[1 + i * 2]);
            if (high < 0 || low < 0)
                raw[i] = 0;
            else
                raw[i] = (byte)(((high &0xF) << 4) + ((low &0xF)) );
        }
        return raw;
    }

    internal string Decrypt (string crypted, out bool success){
        success = false;

        try {

            if (string.IsNullOrEmpty(marker))
            {
                success = true;
                return crypted;
            }
            if (!crypted.StartsWith(marker))
                return crypted;

            builder.Clear();
            // Odd-length or empty hex yields null, which throws below and is logged, returning the
            // input with success false. Each decoded byte becomes one char after the XOR.
            byte[] c = fromHex( crypted.Substring(marker.Length) );
            for (int i = 0; i < c.Length; i++)
                builder.Append(  (char) ( (c[i] ^ cryptkey [i % cryptkey.Length]) & 0xFF ));

            success = true;
            return builder.ToString();
        } catch (Exception e)        {
            Log.Error (e);
            success = false;
            return crypted;
        } 

    }

}
}

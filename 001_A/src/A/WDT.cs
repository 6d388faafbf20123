/*
 * Keeps a case-insensitive map from endpoint ids to alternate URLs, which
 * SetWhitelistedAlternateUrl fills and AlternateUrl reads. It also wraps CoffeeEncryption, so
 * stream and byte-array payloads are encrypted or decrypted with an instance built from the target
 * Uri's scheme and authority.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace A
{
    internal static class WDT
    {
        private static Dictionary<string, string> HTTP = new Dictionary<string, string>(
            StringComparer.InvariantCultureIgnoreCase);

        internal static void SetWhitelistedAlternateUrl(string key, string alternateUrl)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            // A non-empty value must parse as an absolute URI; otherwise the failure is logged and
            // the map is left unchanged.
            if (alternateUrl != null && alternateUrl != string.Empty)
            {
                Uri uri;
                if (!Uri.TryCreate(alternateUrl, UriKind.Absolute, out uri))
                {
                    PET.V(
                        "Cannot add this alternate URL to the whitelist: it is not a valid absolute URI. Endpoint id: {0}; alternate URL: {1}",
                        new object[] { key, alternateUrl });
                    return;
                }
            }

            // Null removes the entry, while an empty string passes the check above and is stored
            // as the mapping.
            if (alternateUrl == null)
            {
                if (WDT.HTTP.ContainsKey(key))
                {
                    bool removed = WDT.HTTP.Remove(key);
                }
            }
            else
            {
                WDT.HTTP[key] = alternateUrl;
            }
        }

        internal static string AlternateUrl(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                if (WDT.HTTP.ContainsKey(key))
                {
                    return WDT.HTTP[key];
                }
            }

            return null;
        }

        private static string AppDomain(Uri url)
        {
            // Path and query are dropped, and Authority keeps a port only when it is not the
            // scheme's default, so every address on one host and port gives the same value.
            return string.Format("{0}://{1}/", url.Scheme, url.Authority);
        }

        internal static void JsonCompress(System.IO.Stream source, System.IO.Stream sink, Uri uri)
        {
            CoffeeEncryption compression = new CoffeeEncryption(
                WDT.AppDomain(uri));
            compression.EncryptStream(source, sink);
        }

        internal static void JsonDecompress(System.IO.Stream source, System.IO.Stream sink, Uri uri)
        {
            CoffeeEncryption compression = new CoffeeEncryption(
                WDT.AppDomain(uri));
            compression.DecryptStream(source, sink);
        }

        /// <summary>
        /// Decrypts a whole buffer in memory and returns the sink's bytes.
        /// </summary>
        internal static byte[] DecompressByteArray(byte[] compressed, Uri uri)
        {
            CoffeeEncryption compression = new CoffeeEncryption(
                WDT.AppDomain(uri));
            MemoryStream source = new MemoryStream(compressed);
            MemoryStream sink = new MemoryStream();
            compression.DecryptStream(source, sink);
            return sink.ToArray();
        }
    }
}

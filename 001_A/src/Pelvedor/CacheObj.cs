/*
 * Keeps a base directory path, and each constructor call makes the new instance the static
 * Current.
 */
using Android.Content;


namespace Pelvedor
{
    internal sealed class CacheObj
    {
        internal static CacheObj Current
        {
            get;
            private set;
        }

        public string BaseDir
        {
            get;
            private set;
        }

        public CacheObj(string baseDir)
        {
            // The last instance constructed replaces any earlier Current.
            CacheObj.Current = this;
            BaseDir = baseDir;
        }
    }
}

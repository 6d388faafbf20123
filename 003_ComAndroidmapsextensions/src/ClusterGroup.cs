/*
 * Exposes three integer constants of a Java class to C# and lets the runtime wrap Java instances
 * of it. The only constructor is internal, so outside code receives instances only from Java,
 * never by creating them.
 */
using Android.Runtime;

namespace Com.Androidmapsextensions
{
    [Register("com/androidmapsextensions/ClusterGroup", DoNotGenerateAcw = true)]
    public sealed class ClusterGroup : Java.Lang.Object
    {
        [Register("DEFAULT")]
        public const int Default = 0;

        [Register("FIRST_USER")]
        public const int FirstUser = 1;

        [Register("NOT_CLUSTERED")]
        public const int NotClustered = -1;

        internal static nint java_class_handle;
        /// <summary>
        /// Looks up the Java class on the first read and caches its handle in java_class_handle for
        /// later reads.
        /// </summary>
        internal static nint class_ref => JNIEnv.FindClass("com/androidmapsextensions/ClusterGroup", ref java_class_handle);

        protected override nint ThresholdClass => class_ref;

        protected override System.Type ThresholdType => typeof(ClusterGroup);

        internal ClusterGroup(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

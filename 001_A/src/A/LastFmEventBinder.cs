using System.Runtime.CompilerServices;

using Android.Runtime;

using A;

namespace A
{
    /// <summary>
    /// Binds link records to LastFM event items.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true), BVH("Events", 3, "LastFM")]
    internal sealed class LastFmEventBinder : XJH<UNJ>
    {
        /// <summary>
        /// Default ctor.
        /// </summary>
        public LastFmEventBinder()
            : base()
        {
        }

        /// <summary>
        /// Reads the identifying text of a <see cref="A.WFJ"/>.
        /// </summary>
        /// <param name="source">A <see cref="A.WFJ"/> instance.</param>
        /// <returns>The stored text, or an empty string when it is missing.</returns>
        protected override string WXJ(WFJ source)
        {
            // The ?? fallback means callers always get a non-null string, even when the record has
            // no entry under this key, so a missing field yields an empty text rather than null.
            return source[MXG.J(192052)] ?? string.Empty;
        }

        /// <summary>
        /// Converts a <see cref="A.WFJ"/> into an event instance.
        /// </summary>
        /// <param name="source">A <see cref="A.WFJ"/> instance.</param>
        /// <returns>A <see cref="A.UNJ"/> instance.</returns>
        protected override UNJ KXJ(WFJ source)
        {
            // Goes through WXJ rather than reading the record directly, so the event is built with
            // the same empty-text fallback and never receives null.
            return new ZUJ(WXJ(source));
        }
    }
}

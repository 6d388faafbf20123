/*
 * Combines a TCulture value and a TRegion value into one immutable value whose equality, hash code
 * and string form depend on both parts. Components are compared with EqualityComparer<T>.Default,
 * so string components compare ordinally and case-sensitively.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class CultureRegionPair<TCulture, TRegion> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TCulture _culture;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TRegion _region;
        [DebuggerHidden]
        public CultureRegionPair (TCulture culture, TRegion region) {
            this._culture = culture;
            this._region = region;
        }
        public TCulture culture {
            get {
                return this._culture;
            }
        }
        public TRegion region {
            get {
                return _region;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // Writes culture, then region, between three BVI.I texts; a null part contributes
            // nothing.
            builder.Append (BVI.I (594599));
            builder.Append (this._culture);
            builder.Append (BVI.I (594624));
            builder.Append (_region);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            CultureRegionPair<TCulture, TRegion> other = value as CultureRegionPair<TCulture, TRegion>;
            if (other != null)
                if (EqualityComparer<TCulture>.Default.Equals (this._culture, other._culture))
                    return EqualityComparer<TRegion>.Default.Equals (_region, other._region);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Uses its own seed with the same mixing, m*m*seed + m*h(culture) + h(region), so
            // swapped components generally give a different hash.
            Int32 hash = -1629937898;
            hash = -1521134295 * hash + EqualityComparer<TCulture>.Default.GetHashCode (this._culture);
            hash = -1521134295 * hash + EqualityComparer<TRegion>.Default.GetHashCode (_region);
            return hash;
        }
    }
}

/*
 * Holds a TEntity value and a TVideo value as one immutable value. The get-only properties e and
 * video return them. Equals and GetHashCode agree because both compare or hash the two components
 * with their default comparers, and ToString writes them out between BVI.I text pieces.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class EntityVideoPair<TEntity, TVideo> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TEntity _entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TVideo _video;
        [DebuggerHidden]
        public EntityVideoPair (TEntity entity, TVideo video) {
            this._entity = entity;
            this._video = video;
        }
        public TEntity e {
            get {
                return this._entity;
            }
        }
        public TVideo video {
            get {
                return _video;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            // The first key, 594647, is the same as in EntityFieldPair, so both text forms begin
            // with the same text.
            builder.Append (BVI.I (594647));
            builder.Append (this._entity);
            builder.Append (BVI.I (598744));
            builder.Append (_video);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            EntityVideoPair<TEntity, TVideo> other = value as EntityVideoPair<TEntity, TVideo>;
            if (other != null)
                if (EqualityComparer<TEntity>.Default.Equals (this._entity, other._entity))
                    return EqualityComparer<TVideo>.Default.Equals (_video, other._video);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Two pairs can only share a dictionary slot if their hashes are equal. This
            // seed-and-multiply scheme guarantees equal hashes whenever Equals returns true.
            Int32 hash = -1482188473;
            hash = -1521134295 * hash + EqualityComparer<TEntity>.Default.GetHashCode (this._entity);
            hash = -1521134295 * hash + EqualityComparer<TVideo>.Default.GetHashCode (_video);
            return hash;
        }
    }
}

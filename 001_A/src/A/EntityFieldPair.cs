/*
 * Immutable pair of a TEntity value and a TField value, with component-wise value equality and a
 * hash code consistent with it. The entity is exposed as e and the field through @field. The @
 * prefix makes the identifier literal, and callers write .field.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
namespace A {
    sealed class EntityFieldPair<TEntity, TField> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TEntity _entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly TField _field;
        [DebuggerHidden]
        public EntityFieldPair (TEntity entity, TField field) {
            this._entity = entity;
            this._field = field;
        }
        public TEntity e {
            get {
                return this._entity;
            }
        }
        public TField @field {
            get {
                return _field;
            }
        }
        [DebuggerHidden]
        public override String ToString () {
            StringBuilder builder = new StringBuilder ();
            builder.Append (BVI.I (594647));
            builder.Append (this._entity);
            builder.Append (BVI.I (594660));
            builder.Append (_field);
            builder.Append (BVI.I (582789));
            return builder.ToString ();
        }
        [DebuggerHidden]
        public override bool Equals (Object value) {
            EntityFieldPair<TEntity, TField> other = value as EntityFieldPair<TEntity, TField>;
            // Returns false unless value is this exact closed type and both entity and field
            // match. A mismatched entity skips the field comparison.
            if (other != null)
                if (EqualityComparer<TEntity>.Default.Equals (this._entity, other._entity))
                    return EqualityComparer<TField>.Default.Equals (_field, other._field);
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode () {
            // Seeded with 751919249. The entity hash is multiplied by -1521134295 one more time
            // than the field hash before the result is returned.
            Int32 hash = 751919249;
            hash = -1521134295 * hash + EqualityComparer<TEntity>.Default.GetHashCode (this._entity);
            hash = -1521134295 * hash + EqualityComparer<TField>.Default.GetHashCode (_field);
            return hash;
        }
    }
}

namespace A {
    using Pelvedor;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal abstract class ZSC<T0> : KRC<T0> {
        // Private
        private VQQ source;
        private bool prepared;
        private T0 current;
        private T0 previous = default(T0);
        private T0 next = default(T0);
        /// <summary>
        /// Holds at most one item pushed out of the neighbour slots, for Obtain to reuse.
        /// </summary>
        private T0 recycled = default(T0);

        // Constructor
        public ZSC(T0 selection, VQQ source) : this(selection) {
            this.source = source;
        }
        public ZSC(T0 selection) {
            if (!(selection is VQQ)) {
                throw new InvalidOperationException(MGB.Q(490257));
            }
            this.current = selection;
        }


        /// <summary>
        /// Position of XPC in APC, or -1 when XPC is null or not in the list.
        /// </summary>
        public int T {
            get {
                VQQ owner = this.source ?? this.current as VQQ;
                IAC.Z(owner);
                System.Collections.IList list = owner.APC;
                IAC.Z(list);
                if (owner.XPC == null) {
                    return -1;
                }
                return list.IndexOf(owner.XPC);
            }
        }

        public int H {
            get {
                VQQ owner = this.source ?? this.current as VQQ;
                IAC.Z(owner);
                System.Collections.IList list = owner.APC;
                IAC.Z(list);
                return list.Count;
            }
        }

        public T0 Y(T0 item) {
            if (!this.prepared) {
                ERC.X(MGB.Q(490186));
            }
            this.I = item;
            return this.previous;
        }

        public T0 V(T0 item) {
            if (!this.prepared) {
                ERC.X(MGB.Q(490186));
            }
            this.I = item;
            return this.next;
        }

        /// <summary>
        /// Current selection for this list. May be typeof(T), since collection inherits from selection classes.
        /// </summary>
        public T0 I {
            get {
                return this.current;
            }
            set {
                // Moving to the cached next: the old previous goes to recycled, the old current
                // becomes previous, and next is cleared for preloading. The backward move mirrors
                // this, and any other jump clears both slots.
                if (!object.Equals(this.current, value)) {
                    if (object.Equals(value, this.next)) {
                        if (!object.Equals(this.previous, default(T0))) {
                            this.recycled = this.previous;
                        }
                        this.previous = this.current;
                        this.next = default(T0);
                    } else if (object.Equals(value, this.previous)) {
                        if (!object.Equals(this.next, default(T0))) {
                            this.recycled = this.next;
                        }
                        this.next = this.current;
                        this.previous = default(T0);
                    } else {
                        this.previous = default(T0);
                        this.next = default(T0);
                    }
                    this.current = value;
                    this.PreloadNeighbours();
                }
            }
        }

        // Private methods
        //
        /// <summary>
        /// Return T0 with currently cached path if needed else create new via ctor.
        /// </summary>
        private T0 Obtain(ApplicationItem path) {
            // Only a DS is reused, after JMC repoints it to the new path; otherwise U builds a
            // fresh item.
            if (this.recycled != null) {
                if (this.recycled is DS) {
                    T0 result = this.recycled;
                    (this.recycled as DS).JMC(path);
                    this.recycled = default(T0);
                    return result;
                }
            }
            return this.U(path);
        }
        protected abstract T0 U(ApplicationItem path);
        private void PreloadNeighbours() {
            VQQ owner = this.source ?? this.current as VQQ;
            IAC.Z(owner);
            System.Collections.IList list = owner.APC;
            IAC.Z(list);
            if (owner.XPC == null) {
                return;
            }
            // Neighbours follow XPC's place in APC, not the current value, so nothing loads when
            // XPC is missing from the list.
            int index = list.IndexOf(owner.XPC);
            if (index < 0) {
                return;
            }
            // Only empty slots are filled, so a neighbour carried over by the setter is kept. The
            // last entry gets no next and the first gets no previous.
            if (index < list.Count - 1) {
                if (object.Equals(this.next, default(T0))) {
                    this.next = this.Obtain(owner.KPC(list[index + 1]));
                }
            }
            if (index > 0 && object.Equals(this.previous, default(T0))) {
                this.previous = this.Obtain(owner.KPC(list[index - 1]));
            }
        }
        public void J() {
            this.PreloadNeighbours();
            this.prepared = true;
        }
    }
}

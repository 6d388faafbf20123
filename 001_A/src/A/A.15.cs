namespace A {
    using System;
    using Pelvedor;
    using Pelvedor.Scripting;
    using Pelvedor.Services;
    internal delegate void INA(object exceptionObject, NTA request);
    /// <summary>
    /// An ITA gets a fallback of its result type along with the request, and returns a value of
    /// that same type.
    /// </summary>
    internal delegate I ITA<Z, I>(I fallback, BTA<Z> request);
    [GZA(AllMembers = true)]
    internal interface JCE<Z> where Z : TCE {
        System.Collections.Generic.List<Z> QW {
            get;
        }
        void UF();
        event YRE BP;
        event SRE LP;
    }
    internal delegate I MCA<Z, I>(byte[] input, BTA<Z> request);
    internal interface NOA {
        void Z();
        void I(object Z);
        void D(object Z, Action I);
        /// <summary>
        /// The callback and the bool flag are optional and default to null and false, so callers
        /// can pass just the strings.
        /// </summary>
        void Q(string Z, string I, string[] D, Action<int> Q = null, bool O = false);
        void O(LMA Z);
        void O(LMA Z, ModalViewOptions I);
        void O(object Z);
        void O(object Z, ModalViewOptions I);
    }
    internal interface NXE<T0> {
        T0 Z(T0 Z);
        T0 I(T0 Z);
        T0 D {
            get;
            set;
        }
        int Q {
            get;
        }
        int O {
            get;
        }
        void Y();
    }
    internal interface OAA {
        int Z {
            get;
        }
        int CurrentIndex {
            get;
            set;
        }
        /// <summary>
        /// Both parameters are optional; the defaults are a null view group and an index of -1.
        /// </summary>
        Android.Views.ViewGroup I(Android.Views.ViewGroup Z = null, int I = -1);
        Android.Views.ViewGroup D(int Z);
        Android.Views.ViewGroup Q(int Z);
        System.Collections.Generic.List<Android.Views.ViewGroup> O(int Z);
    }
    [UZA(AllMembers = true)]
    internal interface OGA {
        long Z {
            get;
        }
        string I {
            get;
        }
        string D {
            get;
        }
        string Q {
            get;
        }
        string O {
            get;
        }
        string Y {
            get;
            set;
        }
        string W {
            get;
        }
        DateTime H {
            get;
        }
        bool J {
            get;
            set;
        }
        bool R {
            get;
        }
        TwitterEntity X {
            get;
        }
        TwitterExtendedEntity U {
            get;
        }
        bool IsRetweet {
            get;
        }
        string RetweeterUserName {
            get;
        }
        string PermaLink {
            get;
        }

    }
    internal delegate void PKE(object exceptionObject);
    internal interface SOA {
        void Z(string Z, string I);
        void Z(string Z, string I, KVE D);
        void Z(string Z, string I, int D);
        void Z(string Z, string I, KVE D, int Q);
        void Z(string Z, string I, Action<int> D, params string[] Q);
    }
    internal interface TKE {
        string Name {
            get;
        }
        Type CommandMethodAttributeType {
            get;
        }
        bool Z(string Z);
        void I(string Z, Exception I);
        void D(System.Reflection.Assembly Z);
        void Q(Type Z);
    }
    internal interface UTE {
        void Z(EUE Z);
        void I();
        void D();
        void Q();
        void O(string Z);
        void Y();
    }
    internal enum WOE {
        Z,
        I,
        D,
        Q,
        O,
    }
    internal delegate void WTA<Z>(HTA<Z> completedHandler);
    internal interface YOA {
        void Z(Guid Z, string I, string D, DateTime Q, string O, IKE Y);
        /// <summary>
        /// The last parameter defaults to JVE.Z, so callers can leave it out.
        /// </summary>
        void Z(Guid Z, string I, DateTime D, string Q, IKE O, JVE Y = JVE.Z);
        void I(Guid Z);
        void D(Android.Content.Intent Z, bool I);
    }
    internal enum ZGE {
        Z,
        I,
        D,
        Q,
    }
    internal delegate void ZNA<Z>(Action<Z, Exception> onCompleted);
    internal delegate Z ZTA<Z>(object input);
    internal interface ZZA {
        void MF();
    }
    internal sealed class BIE : HIE {
        public BIE(ControlProxy Z, LQE I, LQE D, LQE Q) : base(Z, I) {
            gcj = D;
            gck = Q;
        }
        public override void I(object Z) {
        }
        public override void Z(object Z) {
            // Only an NX view gets updated; a null view or any other view type makes this call do
            // nothing.
            NX view = D.View as NX;
            if (view != null) {
                // Both values must convert through AIE.jwq to numbers; if either one has no value,
                // LW is skipped entirely.
                double? num = AIE.jwq(gci.Z(Z));
                double? num2 = AIE.jwq(gcj.Z(Z));
                if (num.HasValue) {
                    if (num2.HasValue) {
                        // gck is evaluated only after both numbers are known, so it is never run
                        // for an input whose numbers are missing.
                        view.LW(num.Value, num2.Value, MYE.Z(AIE.jwk(gck.Z(Z)), String.Empty), String.Empty, true);
                    }
                }
            }
        }
    }
    internal sealed class JIE : HIE {
        public JIE(ControlProxy Z, LQE I, System.Action<ControlProxy, object, bool> D) : base(Z, I) {
            PTE.Z(D);
            gcm = D;
        }
        public override void Z(object Z) {
            gcm.Invoke(D, gci.Z(Z), false);
        }
        public override void I(object Z) {
            gcm.Invoke(D, gci.Z(Z), true);
        }
    }
}

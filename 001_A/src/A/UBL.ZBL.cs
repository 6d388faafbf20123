/*
 * Adds a nested Services class to AppState with one typed property per service, each backed by a
 * Lazy built in Initialize around ServiceLocator.Default.Resolve. Initialize runs from the static
 * constructor, so every Lazy exists before any property is read. XmnService is the exception: it
 * is resolved anew on each read, keyed by SmnService.G's Id when G is set, and otherwise falls
 * back to TIN.Instance.
 */
using System;

namespace A
{
    internal static partial class AppState
    {
        /// <summary>
        /// Holds one Lazy per service. Each service is resolved from the ServiceLocator on first
        /// access and kept after that.
        /// </summary>
        internal static partial class Services
        {
            private static Lazy<LIN> lin;
            private static Lazy<HJN> hjn;
            private static Lazy<QIN> currentItem;
            private static Lazy<WIL> wil;
            private static Lazy<OIL> oil;
            private static Lazy<SMN> smn;
            private static Lazy<NIN> currentContent;
            private static Lazy<WMN> wmn;
            private static Lazy<HMN> hmn;
            private static Lazy<LXN> lxn;
            private static Lazy<KXN> kxn;
            private static Lazy<FXN> fxn;
            private static Lazy<TXN> txn;
            private static Lazy<Pelvedor.Services.IShareService> share;
            private static Lazy<BMN> bmn;

            /// <summary>
            /// Runs before the first access to any member of Services.
            /// </summary>
            static Services()
            {
                Initialize();
            }

            internal static LXN LxnService
            {
                get
                {
                    return lxn.Value;
                }
            }

            internal static QIN CurrentItemService
            {
                get
                {
                    return currentItem.Value;
                }
            }

            internal static WIL WilService
            {
                get
                {
                    return wil.Value;
                }
            }

            internal static OIL OilService
            {
                get
                {
                    return oil.Value;
                }
            }

            internal static SMN SmnService
            {
                get
                {
                    return smn.Value;
                }
            }

            /// <summary>
            /// Not cached: each read goes through SmnService, resolving it the first time. While
            /// SmnService.G is set, the ServiceLocator is asked for the XMN registered under G.Id;
            /// when G is null, TIN.Instance is returned.
            /// </summary>
            internal static XMN XmnService
            {
                get
                {
                    if (SmnService.G != null)
                    {
                        return Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(SmnService.G.Id);
                    }
                    XMN fallback = TIN.Instance;
                    return fallback;
                }
            }

            internal static NIN CurrentContentService
            {
                get
                {
                    return currentContent.Value;
                }
            }

            internal static HMN HmnService
            {
                get
                {
                    return hmn.Value;
                }
            }

            internal static KXN KxnService
            {
                get
                {
                    return kxn.Value;
                }
            }

            internal static FXN FxnService
            {
                get
                {
                    return fxn.Value;
                }
            }

            internal static TXN TxnService
            {
                get
                {
                    return txn.Value;
                }
            }

            internal static WMN WmnService
            {
                get
                {
                    return wmn.Value;
                }
            }

            internal static Pelvedor.Services.IShareService ShareService
            {
                get
                {
                    return share.Value;
                }
            }

            internal static BMN BmnService
            {
                get
                {
                    return bmn.Value;
                }
            }

            /// <summary>
            /// Replaces every Lazy, so calling it again discards instances already resolved and the
            /// next reads resolve afresh. The order of the calls only sets the order in which
            /// unregistered types are passed to YK.U.
            /// </summary>
            internal static void Initialize()
            {
                CreateLazy<QIN>(out currentItem);
                CreateLazy<LIN>(out lin);
                CreateLazy<HJN>(out hjn);
                CreateLazy<SMN>(out smn);
                CreateLazy<WIL>(out wil);
                CreateLazy<OIL>(out oil);
                CreateLazy<NIN>(out currentContent);
                CreateLazy<WMN>(out wmn);
                CreateLazy<HMN>(out hmn);
                CreateLazy<FXN>(out fxn);
                CreateLazy<TXN>(out txn);
                CreateLazy<Pelvedor.Services.IShareService>(out share);
                CreateLazy<KXN>(out kxn);
                CreateLazy<LXN>(out lxn);
                CreateLazy<BMN>(out bmn);
            }

            /// <summary>
            /// The delegate is bound to the instance that ServiceLocator.Default returns now, not
            /// when Value is first read. Lazy built from a Func uses thread-safe
            /// execution-and-publication mode. If Resolve throws, Lazy caches that exception and
            /// rethrows it on every later Value read. The registration check runs at creation, so
            /// an unregistered type is passed to YK.U with its full name during Initialize.
            /// </summary>
            private static void CreateLazy<T>(out Lazy<T> lazy)
            {
                lazy = new Lazy<T>(new Func<T>(Pelvedor.IoC.ServiceLocator.Default.Resolve<T>));
                if (!Pelvedor.IoC.ServiceLocator.Default.IsTypeRegistered(typeof(T)))
                {
                    YK.U(OJK.N(566165), typeof(T).FullName);
                }
            }
        }
    }
}

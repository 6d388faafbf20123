/*
 * Defines the food-ordering widget type. It has key-name constants and a property that stores an
 * enum value as a converted int under a fixed key. PreInitializeWidget prepares an application
 * item before use. It sets the controller type, copies one stored value to another key and sets a
 * flag to "True".
 */
namespace A
{
    using System;

    using Pelvedor;

    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;

    using Java.Lang;

    [TQF("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
    [MQF("FoodOrdering")]
    internal sealed class PHF : WEF
    {
        internal const string D = "DataSource";
        internal const string C = "OrdrInRestaurantId";
        internal const string Z = "ExternalOrderingUrl";

        public PHF() { }

        protected PHF(IntPtr D, JniHandleOwnership C) : base(D, C) { }

        protected CG.W KK
        {
            get
            {
                // The stored value is converted by ALL.jvp and cast to the enum. The setter stores
                // the enum's int through ALL.jvq.
                return (CG.W)ALL.jvp(this[IPC.D(188144)]);
            }

            set
            {
                this[IPC.D(188144)] = ALL.jvq((int)value);
            }
        }

        internal static void PreInitializeWidget(JAF applicationItem)
        {
            // A null item is ignored, so callers do not need to check first.
            if (applicationItem != null)
            {
                applicationItem.ControllerType = DEL.D(IPC.D(157254));
                applicationItem[IPC.D(188165)] = applicationItem[IPC.D(188172)];
                // bool.ToString gives "True", so the flag is stored as that string.
                applicationItem[IPC.D(94253)] = true.ToString();
            }
        }
    }
}

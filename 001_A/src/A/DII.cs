/*
 * Declares DII, a subclass of WII that adds no behaviour of its own and only supplies constructors
 * that pass straight to WII.
 */
using Android.Runtime;
using System;
using Pelvedor.Public.Interfaces.Classes.Tables.Properties;
using Pelvedor.Public.Managed.Data;
using Pelvedor.Public.Interfaces.Classes.General;
using Pelvedor.Public.Managed.Actions;

namespace A
{
	[YV("Lijst", 2, "ButtonGroupHeader")]
	[YV("Menu", 4, "buttongroepheader")]
	[LV("33474226-2310-42d6-8e25-3e5ac8e5362a", "Lijst met tabheader")]
	class DII : WII
    {
        /// <summary>
        /// Android runtime constructor for wrapping an existing Java object.
        /// </summary>
        public DII(IntPtr handle, JniHandleOwnership transfer) :
            base(handle, transfer)
        {
        }


        /// <summary>
        /// Null binds to the CMI overload, giving null data, an int.MaxValue limit and both flags
        /// false.
        /// </summary>
        public DII() : this(null)
        {
        }

        public DII(CMI data, int limit = int.MaxValue, bool firstFlag = false, bool secondFlag = false) : base(data, limit, firstFlag, secondFlag)
        {
        }

    }
}

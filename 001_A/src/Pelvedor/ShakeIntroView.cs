/*
 * Subclass of the Information screen that adds only a default constructor and a JNI handle
 * constructor.
 */
using Android.Runtime;
using System;
using Pelvedor.Widgets;
using Pelvedor.Widgets.Informatie;

namespace Pelvedor
{
    class ShakeIntroView : Information
    {
		public ShakeIntroView()
		{
			
		}

		public ShakeIntroView (IntPtr ptr, JniHandleOwnership owner)
			:base(ptr, owner)
		{
			
		}
    }
}

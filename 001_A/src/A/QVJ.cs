/*
 * Registers a ZVJ variant for "InternalVideo" that uses the imageslist_item layout. After the base
 * cell setup in WAT, it lowers each cell's image request to 120 by 120.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using pelvedor;
using Pelvedor;

namespace A
{
    [FLJ("InternalVideo", 2, "rss")]
    sealed class QVJ : ZVJ
    {
        public QVJ()
            : base(Resource.Layout.imageslist_item)
        {            
        }

        public QVJ(System.IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer) :
            base(handle, transfer)
        { }

        protected override void WAT(MVJ<CAU> viewModel)
        {            
            base.WAT(viewModel);
            viewModel.Image.RequestedDimensions = new System.Drawing.Size(120, 120);
        }
    }
}

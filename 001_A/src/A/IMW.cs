/*
 * Groups modal-view calls: four V overloads take an ApplicationItem or any object, each with or
 * without ModalViewOptions. Q and R take an object, and R also takes an Action.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components;
using Pelvedor.Services;
using Com.NineOldAndroids.View;
using Java.Lang;
using Java.Util;
using Java.IO;
using Java.Text;
using Android.App;
using Android.Views;

namespace A
{
    internal interface IMW
    {
        #region ModalView management

        void W();
        void Q(object I);
        void R(object I, Action W);
        /// <summary>
        /// J's callback and trailing flag are optional, defaulting to null and false.
        /// </summary>
        void J(string I, string W, string[] V, Action<int> J = null, bool Q = false);
        void V(Pelvedor.ApplicationItem I);
        void V(Pelvedor.ApplicationItem I, ModalViewOptions W);
        void V(object I);
        void V(object I, ModalViewOptions W);
        #endregion
    }
}

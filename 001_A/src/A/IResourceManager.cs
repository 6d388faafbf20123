/*
 * Declares a resource manager that can reload, with force defaulting to false, clear, and list JGD
 * resources. It raises Reloaded with itself as sender, or raises ReloadFailed.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.Res;
using Android.Content.PM;

using Android.Views;
using Android.Util;
using Android.Widget;

using Android.Net;
using Android.Graphics;
using Android.Media;

using Android.OS;

using Pelvedor.Helpers;
using Pelvedor.OpenTK;
using Pelvedor.CSharpEval;
using Pelvedor.DataModel;
using Pelvedor.Dialogs;


using Newtonsoft.Json.Linq;

using Uri = Android.Net.Uri;
using Android.Annotation;
using Android.Runtime;
using Java.Interop;

using XPath = Pelvedor.CSharpEval.XPath;
using static Pelvedor.DataModel.AppStructure;

namespace A
{
	#region interface
  internal interface IResourceManager

  {
    void Reload(bool force = false);


    event ResourceManagerEventHandler Reloaded; 

    event RGD ReloadFailed;

    void Clear();


    System.Collections.Generic.List<JGD> GetResources();
  }
	#endregion
}

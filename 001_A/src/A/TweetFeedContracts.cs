/*
 * Declares GSI, whose two events use delegates that pass the GSI itself as sender; the failure
 * form also passes an exception object and the Pelvedor data request. ISI is a Preserve-marked
 * item shape with a long I, strings, a DateTime, two settable members, entity objects, and retweet
 * and permalink details. GSI's YSV returns these items as a List<ISI>.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Fonts;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A {
  internal interface GSI {
    event BSI PD;

    event SSI QD;
    /// <summary>
    /// The bool defaults to false at call sites that go through GSI.
    /// </summary>
    void DF (bool I= false);
    void CEV ();
    System.Collections.Generic.List<ISI> YSV ();
  }
  internal delegate void BSI(GSI sender);
  /// <summary>
  /// The exception arrives typed as Object rather than Exception, so handlers must test or cast it
  /// before using it as one.
  /// </summary>
  internal delegate void SSI(GSI sender,Object exceptionObject,
    Pelvedor.IDataRequest request);

  [Pelvedor.Preserve(AllMembers = true)]
  internal interface ISI {
    long I { get;}
    string V { get;}
    string G { get;}
    string T { get;}
    string J { get;}
    string O { get; set;}
    string W { get;}
    DateTime Q { get;}
    bool Y { get; set;}
    bool H { get;}
    Pelvedor.TwitterEntity R { get;}
    Pelvedor.TwitterExtendedEntity U { get;}
    bool IsRetweet { get;}
    string RetweeterUserName { get;}
    string PermaLink { get;}
  }
}

/*
 * Builds the screen for locked content: a scrolling vertical column holding an optional splash
 * image, optional body text and one protection view chosen by the lock's type. JF builds
 * everything from ApplicationItem.ContentLock. PF and BF forward resume and pause to the body web
 * view. OnDestroyView tears down the protection and the change subscription. When the lock is
 * missing, or reports bw_ as false after a change, the pair OE.C then OE.Z runs instead of showing
 * the lock.
 */
using System;
using System.Reflection;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A
{
	[TQF("48D93897-7781-4220-A10A-C75B8915673D")]
	internal sealed class NHF : A.PS
    {
		#region Variables

      /// <summary>
      /// Stays null unless ChallengeBody was non-empty when JF ran.
      /// </summary>
      private Pelvedor.DWWebView bodyWebView;
      private Pelvedor.DWImageView splashImageView;

      private LinearLayout contentLayout;

      // Protection view
      JHF protectionView;

		// Protections that fill the whole view
		Type[] fullSizeProtections =
		{
			typeof(OHF), // QR Code
	    typeof(MHF), // GPS Location
		};

		#endregion

    public NHF() : base(2130903093, 2131427434)
		{
		}
		public NHF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			
		}

    protected override void JF()
    {
      base.JF();

      //Set up Content-Lock

      if (ApplicationItem.ContentLock == null)
      {
        // With no lock to show, OE.C and OE.Z run and JF returns before any view is built or the
        // change handler is attached, so OnDestroyView then has nothing to unhook.
        OE.C(ApplicationItem);
        OE.Z(ApplicationItem, true, true);
        return;
      }

      //If Content-Lock gets disabled
      ApplicationItem.ContentLock.D += OnContentLockChanged;

      // FillViewport stretches the column to the full height even when its content is shorter, so
      // a full-size protection given MATCH_PARENT height can fill the screen; -1 is MATCH_PARENT
      // and -2 is WRAP_CONTENT throughout.
      ScrollView ScrollView = new ScrollView(RS);
      ScrollView.FillViewport = true;
      ScrollView.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);

      contentLayout = new LinearLayout(RS);
      contentLayout.Orientation = Android.Widget.Orientation.Vertical;
      LinearLayout.LayoutParams par = new LinearLayout.LayoutParams(-1, -1);
      par.SetMargins(10, 10, 10, 10);
      contentLayout.LayoutParameters = par;

      //GIF
      if (!string.IsNullOrEmpty(ChallengeSplash))
      {
        splashImageView = new Pelvedor.DWImageView(RS);
        splashImageView.SetAdjustViewBounds(true);
        splashImageView.ImageScaleType = Pelvedor.DWImageView.BX.G;
        splashImageView.ImageUrl = ChallengeSplash;

        par = new LinearLayout.LayoutParams(-1, -2);
        par.SetMargins(10, 10, 10, 10);
        par.Gravity = GravityFlags.CenterHorizontal;
        splashImageView.LayoutParameters = par;

        contentLayout.AddView(splashImageView);
      }

      //TEXT
      if (!string.IsNullOrEmpty(ChallengeBody))
      {
        bodyWebView = new Pelvedor.DWWebView(RS, ApplicationItem.Style);
        bodyWebView.RS = "";
        bodyWebView.RS(ChallengeBody, false);

        par = new LinearLayout.LayoutParams(-1, -2);
        par.SetMargins(10, 10, 10, 10);
        par.Gravity = GravityFlags.CenterHorizontal;
        bodyWebView.LayoutParameters = par;

        contentLayout.AddView(bodyWebView);
      }

      // The lock type picks the protection class, which is built through its (LDL, NHF)
      // constructor; an unknown type, or one without such a constructor, adds no protection view.
      Type t = GetProtectionType();
      if (t != null)
      {
        ConstructorInfo c = t.GetConstructor(new[] { typeof(LDL), typeof(NHF) });

        ConstructorInfo gie = c;
        if (gie != null)
        {
          protectionView = (JHF)gie.Invoke(new object[] { ApplicationItem.ContentLock, this });

          // QR and GPS protections take the full remaining height; the others size to their
          // content.
          if (Array.IndexOf(fullSizeProtections, t) >= 0)
          {
            par = new LinearLayout.LayoutParams(-1, -1);
            par.Gravity = GravityFlags.CenterHorizontal;
            protectionView.LayoutParameters = par;
          }
          else
          {

            par = new LinearLayout.LayoutParams(-1, -2);
            par.Gravity = GravityFlags.CenterHorizontal;
            protectionView.LayoutParameters = par;
          }

          contentLayout.AddView(protectionView);
        }
      }

      ScrollView.AddView(contentLayout);
      (yk as LinearLayout).AddView(ScrollView);
    }

    public override void PF()
    {
      base.PF();
      Pelvedor.AndroidExtensions.NotDestroyed<Pelvedor.DWWebView>(bodyWebView, ResumeWebView);
    }

    public override void BF()
    {
      base.BF();
      Pelvedor.AndroidExtensions.NotDestroyed<Pelvedor.DWWebView>(bodyWebView, PauseWebView);
    }

    #region Properties

      //BODY
      public string ChallengeBody
      {
        get
        {
          return ApplicationItem.ContentLock["ChallengeBody"];
        }
      }

      //PICTURE
      public string ChallengeSplash
      {
        get
        {
          return ApplicationItem.ContentLock["ChallengeSplash"];
        }
      }

    #endregion

    #region Methods

		// Determine the protection
		private Type GetProtectionType()
		{
        // Any other lock type yields null, leaving the screen with only splash and body.
        switch (ApplicationItem.ContentLock.D)
  			{
  			  case CG.ContentLockType.Password: return typeof(XHF);
					case CG.ContentLockType.GpsLocation: return typeof(MHF);
					case CG.ContentLockType.QRCode: return typeof(OHF);
					case CG.ContentLockType.PinCode: return typeof(IHF);
          case CG.ContentLockType.AuthorizationLevel: return typeof(HHF);
        
          default: return null;
	  		}
		}

    private static void ResumeWebView(Pelvedor.DWWebView webView)
    {
      webView.JS();
    }

    private static void PauseWebView(Pelvedor.DWWebView webView)
    {
      webView.SS();
    }

    #endregion

    #region Overrides
    public override void OnDestroyView()
    {
      // Z lets the protection release what it holds, such as MHF's location event subscriptions,
      // before the view goes away.
      if (protectionView != null)
        protectionView.Z();

      // The lock object can outlive this view and would otherwise keep calling
      // OnContentLockChanged on it.
      if (ApplicationItem.ContentLock != null)
        ApplicationItem.ContentLock.D -= OnContentLockChanged;

      base.OnDestroyView();
    }

    private void OnContentLockChanged(object sender, EventArgs e)
    {
      // Runs the same OE.C then OE.Z pair as JF's missing-lock path once the lock reports bw_ as
      // false.
      if (!ApplicationItem.ContentLock.bw_)
      {
        OE.C(ApplicationItem);
        OE.Z(ApplicationItem, true, true);
      }
    }

		#endregion
	}
}

/*
 * Android-hosted list component that, on creation, configures a GET data resource for users and
 * attaches the current account id and two widget values as its parameters. Each item passed to PAN
 * gets two extra entries copied from its own value and name. After that, an optional callback read
 * from the application item's "Callback" argument is invoked with the item.
 */
using System;
using Android.OS;
using Android.Runtime;

namespace A {
  [CN("Chat__AvailableUsers")]
  internal sealed class DVN: NZN {
    public DVN(
      IntPtr handle, JniHandleOwnership ownership
    ) : base(handle, ownership) {
    }

    public DVN() { }

    public override void OnCreate(Bundle savedInstanceState) {
      base.OnCreate(savedInstanceState);
      this.KIN();
    }

    protected string LIN {
      get {
        return string.Format(
          OJK.N(285057),
          UBL.MitaDex.ApiUrl);
      }
    }

    internal const string TGL = "Callback";

    protected
    System.Action<
      Pelvedor.CMSListContent
    > NIN {
      get {
        // Read on every access rather than cached, so a callback replaced in the arguments is
        // picked up; a missing entry yields null.
        return CSL.Q<
          System.Action<Pelvedor.CMSListContent>
        >(this.ApplicationItem, "Callback", null);
      }
    }

    protected override void UNN() {
      this[OJK.N(17417)] = RIL.anf(OJK.N(285086));
      this[OJK.N(251544)] = OJK.N(18023);
      // The two entries are set before base.UNN runs, so the base logic sees them.
      base.UNN();
    }

    protected void KIN() {
      this.usersResource = NTN.OT(
        this.ApplicationItem, this.ApplicationItem.Caption,
        this.LIN, OJK.N(285189),
        OJK.N(285312),
        BN.ael(OJK.N(285437)),
        Pelvedor.Environment.DataProviderMethod.GET);
      System.Guid accountId =
        Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId;
      this.usersResource.be_ = true;
      this.usersResource.SetParameterValue(OJK.N(262702), accountId);
      this.usersResource.SetParameterValue(
        OJK.N(285510),
        Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[
          OJK.N(285529)]);
      this.usersResource.SetParameterValue(
        OJK.N(285548),
        Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[
          OJK.N(285573)]);
      // Stores a string that ends with the account id followed by a trailing comma.
      this[OJK.N(98785)] =
        OJK.N(285598) +
          accountId.ToString() + ",";
    }

    protected override void PAN(
      Pelvedor.CMSListContent item
    ) {
      item[OJK.N(234596)] =
        item.GetValue(OJK.N(204999));
      item[OJK.N(234637)] = item.Name;
      // The entries are written before the callback, so it receives the updated item; with no
      // callback the item is only updated.
      System.Action<Pelvedor.CMSListContent> callback = this.NIN;
      if (callback != null) {
        callback(item);
      }
    }

    private NTN usersResource = null;
  }
}

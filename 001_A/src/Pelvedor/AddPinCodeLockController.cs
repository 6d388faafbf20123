/*
 * Manages a PIN-code lock for one locked application item. The PIN is kept in an SP preferences
 * store through an editor scoped to that item's id. Store writes the PIN the user supplies, and
 * Register compares a supplied PIN with the stored one. On a match, Register sets an unlock flag
 * in XMB.Instance, which CheckRegistered reads back.
 */
using A;
using System;
using Android.Views.InputMethods;
using MitaDex;


namespace Pelvedor {
  internal sealed class AddPinCodeLockController : PinCodeLockController {
    private const String SETTING_PROTECTED_PIN_CODE = "__Protected__PinCode";

    private readonly SP _SharedPreferences;
    private readonly SP.EditorC _SharedPreferencesEditor;

    internal AddPinCodeLockController(ApplicationItem lockedApplicationItem) {
      PELREBEX.Assert.NotNull(lockedApplicationItem);

      // The editor key is built from the item id, so each locked item keeps its own PIN; for
      // example, Id 42 gives "__Protected__PinCode.42".
      this._SharedPreferences = ServiceRegistry.Default.Resolve<SP>(AppState.MitaDex.Application.Id);
      this.LockedApplicationItem = lockedApplicationItem;
      this._SharedPreferencesEditor = new SP.EditorC(
        $"{SETTING_PROTECTED_PIN_CODE}.{this.LockedApplicationItem.Id}");
    }

    internal override Boolean IsRegistered {
      get {
        Object value = this._SharedPreferences.GetObject(
          GeneralLibrary.ThreadId,
          null,
          this.LockedApplicationItem,
          this._SharedPreferencesEditor);
        // This is true when nothing is stored yet for this item.
        return value == null;
      }
    }

    internal String PinCodeText {
      get {
        return this._SharedPreferences.GetObject(
          GeneralLibrary.ThreadId,
          null,
          this.LockedApplicationItem,
          this._SharedPreferencesEditor).ToStringAmendNull();
      }
    }

    internal override Boolean CheckRegistered() {
      String ket = $"{XP.UnlockedKey}.{this.LockedApplicationItem}";

      // If the unlock flag was never set, the check passes; otherwise the flag's text must be
      // non-empty.
      if(XMB.Instance.Has(ket))
        return !XMB.Instance[ket].ToStringAmend().IsEmpty();

      return true;
    }

    internal override Boolean Register(UB requestData) {
      PELREBEX.Assert.NotNull(requestData);

      if(!requestData.Has(DM.V))
        throw new ArgumentException(
          "The requestData object is required to have a \"PinCode\" key available.");

      Object pinCodeObject =
        this._SharedPreferences.GetObject(
          GeneralLibrary.ThreadId,
          null,
          this.LockedApplicationItem,
          this._SharedPreferencesEditor);

      // Object.Equals compares by value here, so a stored string equal to the supplied PIN counts
      // as a match.
      if(Object.Equals(pinCodeObject, requestData.Get<String>(DM.V, null))) {
        String key = $"{XP.UnlockedKey}.{this.LockedApplicationItem}";

        // This uses the same key that CheckRegistered reads.
        XMB.Instance[key] = true;

        return true;
      }


      return false;
    }

    internal override Boolean Store(UB requestData) {
      PELREBEX.Assert.NotNull(requestData);

      if(!requestData.Has(DM.V))
        throw new ArgumentException(
          "The requestData object is required to have a \"PinCode\" key available.");

      String valueFromUser = requestData.Get<String>(DM.V, null);

      // A null or empty PIN is refused without writing anything to the store.
      if(String.IsNullOrEmpty(valueFromUser))
        return false;

      this._SharedPreferences.SetObject(
        GeneralLibrary.ThreadId,
        valueFromUser,
        this.LockedApplicationItem,
        this._SharedPreferencesEditor);

      return true;
    }
  }
}

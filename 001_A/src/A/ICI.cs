/*
 * Generic contract that exposes a single read-write BGV property holding an SFI<I> request of the
 * same type parameter.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using NB= Android.Nfc.NfcAdapter;
using NO= Android.Nfc.NfcEvent;
using Pelvedor;

namespace A {
  internal interface ICI<I>{
    SFI<I> BGV { get; set;}
  }
}

/*
 * Declares string operations: BSV returns a string and takes an optional flag and an int that
 * defaults to 1000, SSV is a one-argument Task form, and VSV and GSV return nothing.
 */
using System;
using System.Threading.Tasks;
using Android.OS;

namespace A {
  internal interface HCI {
    string BSV(string I,bool V= false,int G= 1000);
    Task<string> SSV(string I);

    void VSV(String I,String V= null);

    void GSV(String I);
  }
}

/*
 * Declares a device-related contract: a read-only DeviceID and two other strings, J lookups by one
 * or two strings, a two-string T, and Q returning two ints through out parameters.
 */
using Android.Content;
using Android.Hardware;
using CMP= Android.Content.PM.Permission;

namespace A {
  internal interface PZI {
    void G();
    string J(string I);
    string J(string I,string V);

    string DeviceID { get;}

    string O { get;}

    string W { get;}
    void T(string I,string V);
    void Q(out int I,out int V);
  }
}

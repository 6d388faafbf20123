/*
 * Declares a contract around Guid-keyed entries: both O overloads take a string, a DateTime,
 * another string and a Pelvedor ArgumentStore and return a Guid, the kind of value that W, H, R, U
 * and Z accept. Y accepts a Type or a generic ICommandMethodLibrary type, and the remaining checks
 * come in sync and Task pairs.
 */
using System;
using System.Threading.Tasks;

using Pelvedor;

namespace A {
  internal interface COV {
    bool G { get; set;}

    string T { get; set;}
    /// <summary>
    /// The ApplicationInfo argument defaults to null, so J() is a valid call through this
    /// interface.
    /// </summary>
    Task J(ApplicationInfo I= null);
    /// <summary>
    /// Both O overloads default their last argument to XOV.I; the second one also takes a
    /// caller-supplied Guid first.
    /// </summary>
    Guid O(string I,DateTime V,string G,Pelvedor.ArgumentStore T,XOV J= XOV.I);
    Guid O(Guid I,string V,DateTime G,string T,Pelvedor.ArgumentStore J,XOV O= XOV.I);
    void W(Guid I);
    void Q(string I);
    void Y(Type I);
    void Y<I>() where I: Pelvedor.ICommandMethodLibrary;
    bool H(Guid I);
    Task<bool> R(Guid I);
    bool U(Guid I);
    Task<bool> Z(Guid I);
    bool N ();
    Task<bool> X ();
    bool C ();
    Task<bool> D ();
  }
}

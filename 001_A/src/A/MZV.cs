namespace A
{
  using System;
  using System.Collections.Generic;
  using Pelvedor.IoC;

  /// <summary>
  /// Registration and resolution contract; most members have an overload that adds an object
  /// argument.
  /// </summary>
  interface MZV
  {
    bool EnableDependencyInjection { get; set; }

    bool I(params Type[] I);

    bool V(Type I);

    bool V(Type I, object V);

    bool J(Type I);

    bool J(Type I, object V);

    void R();

    void R(IEnumerable<Type> I);

    void Y(Type I, object V, object J);

    void Y(Type I, object V, object J, object R);

    void Y<I>(I p0, object V);

    void G(Type I, Type V, object J, Pelvedor.IoC.RegistrationType R, bool Y, object G);

    /// <summary>
    /// The type V must derive from or implement I.
    /// </summary>
    void G<I, V>(object p0, Pelvedor.IoC.RegistrationType p1) where V : I;

    void G<I, V>(object p0, Pelvedor.IoC.RegistrationType p1, bool J) where V : I;

    void H(Type I);

    void H(Type I, object V);

    object N(Type I);

    object N(Type I, object V);

    IEnumerable<object> U(params Type[] I);

    /// <summary>
    /// Generic form of N resolution by type.
    /// </summary>
    I N<I>();

    I N<I>(object p0);
  }
}

using System;
using System.Collections.Generic;

namespace A {
  internal interface TVV {
    /// <summary>
    /// Settable switch on the container.
    /// </summary>
    bool EnableDependencyInjection { get; set;}
    bool W(params Type[] I);
    bool Q(Type I);
    bool Q(Type I,object V);
    bool Y(Type I);
    bool Y(Type I,object V);
    void H();
    void H(IEnumerable<Type> I);
    void R(Type I,object V,object G);
    void R(Type I,object V,object G,object T);
    void R<I>(I instance,object V);
    void U(Type I,Type V,object G,Pelvedor.IoC.RegistrationType T,bool J,object O);
    /// <summary>
    /// V must derive from or implement I.
    /// </summary>
    void U<I,V>(object key,Pelvedor.IoC.RegistrationType registrationType) where V: I;
    void U<I,V>(object key,Pelvedor.IoC.RegistrationType registrationType,bool G) where V: I;
    void Z(Type I);
    void Z(Type I,object V);
    object N(Type I);
    object N(Type I,object V);
    IEnumerable<object> X(params Type[] I);
    /// <summary>
    /// Generic forms of N, without and with a key.
    /// </summary>
    I N<I>();
    I N<I>(object key);
  }
}

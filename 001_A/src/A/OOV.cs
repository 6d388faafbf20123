/*
 * Declares a contract over keyed values and ApplicationUser records. N takes a string key and an
 * object and returns an object; D takes the same and returns nothing. Both can be scoped by an
 * ApplicationItem and a CoffeeEncryption, and EI returns an ApplicationUser, with or without a
 * Guid.
 */
using System;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A {
  internal interface OOV {
    bool H ();
    Dictionary<string,object> Y(Pelvedor.ApplicationItem I);
    Boolean U ();
    object N(string I,object V);
    object N(string I,object V,Pelvedor.ApplicationItem G);
    /// <summary>
    /// The N and D overloads add ApplicationItem and then CoffeeEncryption in the same order, so
    /// each N overload has a D counterpart with identical parameters.
    /// </summary>
    object N(string I,object V,Pelvedor.ApplicationItem G,CoffeeEncryption T);
    Pelvedor.DataModel.ApplicationUser EI();
    Pelvedor.DataModel.ApplicationUser EI(Guid I);
    /// <summary>
    /// Returns AMUserSetting values keyed by string.
    /// </summary>
    Dictionary<string,AMUserSetting> Z ();
    void X ();
    void R ();
    void C ();
    void D (string I,object V);
    void D (string I,object V,Pelvedor.ApplicationItem G);
    void D (string I,object V,Pelvedor.ApplicationItem G,CoffeeEncryption T);
    void II(Pelvedor.DataModel.ApplicationUser I);
  }
}

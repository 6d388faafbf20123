/*
 * Declares an internal interface with two overload families taking a string key and an object,
 * optionally with ApplicationItem and CoffeeEncryption, plus members returning ApplicationUser
 * objects.
 */
using System.Collections.Generic;
using Pelvedor;
namespace A{internal interface MXA{
bool T();Dictionary<string,object> Z(Pelvedor.ApplicationItem J);bool U();object Q(string J,object N);object Q(string J,object N,Pelvedor.ApplicationItem W);object Q(string J,object N,Pelvedor.ApplicationItem W,CoffeeEncryption O);Pelvedor.DataModel.ApplicationUser D();
Pelvedor.DataModel.ApplicationUser D(global::System.Guid J);Dictionary<string,Pelvedor.DataModel.AMUserSetting> Y();
/// <summary>
/// JJ overloads take the same argument lists as Q but return nothing.
/// </summary>
void X();void R();void PJ();void JJ(string J,object N);void JJ(string J,object N,Pelvedor.ApplicationItem W);void JJ(string J,object N,Pelvedor.ApplicationItem W,CoffeeEncryption O);void AJ(Pelvedor.DataModel.ApplicationUser J);}}

/*
 * Declares a settings and user store contract. R and EE share matching parameter shapes: a string
 * and an object, optionally followed by an ApplicationItem and then a CoffeeEncryption. T returns
 * an ApplicationUser, optionally chosen by Guid.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal interface GJL
    {
        /// <summary>
        /// Returns a string-to-object dictionary for one application item.
        /// </summary>
        Dictionary<string, object> U (Pelvedor.ApplicationItem H);
        /// <summary>
        /// R returns object; each overload adds one more optional argument to the previous one.
        /// </summary>
        object R (string H, object O);
        object R (string H, object O, Pelvedor.ApplicationItem I);
        object R (string H, object O, Pelvedor.ApplicationItem I, CoffeeEncryption D);

        /// <summary>
        /// T has a parameterless form and a form that takes a Guid.
        /// </summary>
        Pelvedor.DataModel.ApplicationUser T ();
        Pelvedor.DataModel.ApplicationUser T (Guid H);
        Dictionary<string, Pelvedor.DataModel.AMUserSetting> J ();
        void G ();
        void LE (Pelvedor.DataModel.ApplicationUser H);
        bool Y ();

        void Z ();
        /// <summary>
        /// EE mirrors R's three parameter lists but returns nothing.
        /// </summary>
        void EE (string H, object O);
        void EE (string H, object O, Pelvedor.ApplicationItem I);
        void EE (string H, object O, Pelvedor.ApplicationItem I, CoffeeEncryption D);
        bool X ();
        void HE ();
    }
}

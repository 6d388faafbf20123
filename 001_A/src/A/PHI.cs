/*
 * Contract with an LBI event, a read-only DSV flag and a parameterless EGV method.
 */
using System;

namespace A {
  internal interface PHI {
    event EventHandler LBI;

    bool DSV { get;}
    void EGV();
  }
}

/*
 * Contract pairing a read-write boolean On with a plain EventHandler ValueChanged event.
 */
using System;

namespace A {
  internal interface BVB {
    bool On { get; set;}

    event EventHandler ValueChanged;
  }
}

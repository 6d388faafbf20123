/*
 * Mutable struct that pairs a string with a list of Pelvedor SettingsRow; copying the struct
 * copies only the list reference, so the copies share one list.
 */
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace A {
  internal struct QEV {
    public string I;

    public List<Pelvedor.SettingsRow> V;
  }
}

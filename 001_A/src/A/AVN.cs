/*
 * Stores named numeric parameters in a case-insensitive dictionary guarded by a mutex, so "Speed"
 * and "speed" address one entry. Every access waits at most 10 ms for the mutex and releases it in
 * a finally block only when it was acquired. The int and float setters convert through
 * MitaDex.Global.DBDouble and forward to the double setter. The int getter converts the stored
 * double through MitaDex.Global.DBInt.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace A {
  internal sealed class AVN: AMObject {
    public AVN(string label) {
      // The mutex starts owned by the constructing thread and is released at the end of the
      // constructor; a Mutex must be released by the thread that owns it.
      this.parameterLock = new System.Threading.Mutex(true);
      this.parameters = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
      this.Label = label;
      this.parameterLock.ReleaseMutex();
    }

    internal string Label { get; private set; }

    internal AVN OT(string name, int value) {
      return this.OT(name, global::MitaDex.Global.DBDouble(value));
    }

    internal AVN OT(string name, float value) {
      return this.OT(name, global::MitaDex.Global.DBDouble(value));
    }

    internal AVN OT(string name, double value) {
      Pelvedor.Guard.NotNullOrEmpty("Parameter: {0}", name);
      bool acquired = false;
      try {
        // On timeout the value is not stored, but the instance is still returned so chained calls
        // continue.
        acquired = this.parameterLock.WaitOne(10);
        if (!acquired) {
          YK.H("Cannot wait for lock.");
          return this;
        }
        this.parameters[name] = value;
        return this;
      } finally {
        if (acquired) {
          this.parameterLock.ReleaseMutex();
        }
      }
    }

    internal int OT(string name) {
      Pelvedor.Guard.NotNullOrEmpty("Parameter: {0}", name);
      bool acquired = false;
      try {
        acquired = this.parameterLock.WaitOne(10);
        if (!acquired) {
          throw new InvalidOperationException("Cannot wait for lock.");
        }
        // A missing name throws rather than returning a default, as does a lock timeout above.
        if (this.parameters.ContainsKey(name)) {
          return global::MitaDex.Global.DBInt(this.parameters[name]);
        }
        throw new InvalidOperationException("Machine parameter not set.");
      }
      finally {
        if (acquired) {
          this.parameterLock.ReleaseMutex();
        }
      }
    }

    internal double avy(string name) {
      Pelvedor.Guard.NotNullOrEmpty("Parameter: {0}", name);
      bool acquired = false;
      try {
        acquired = this.parameterLock.WaitOne(10);
        if (!acquired) {
          throw new InvalidOperationException("Cannot wait for lock.");
        }
        if (this.parameters.ContainsKey(name)) {
          return this.parameters[name];
        }
        throw new InvalidOperationException("Machine parameter not set.");
      }
      finally {
        if (acquired) {
          this.parameterLock.ReleaseMutex();
        }
      }
    }

    private System.Threading.Mutex parameterLock = null;
    private Dictionary<string, double> parameters = null;
  }
}

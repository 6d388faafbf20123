/*
 * Holds a prefix/URI pair, and both values start out as empty strings.
 */
#pragma warning disable SA1649

using System;
using System.Web.Services.Description;


namespace Pelvedor {
  [System.Diagnostics.DebuggerDisplay("Prefix: '{Prefix}', Uri: '{Uri}'")]
  internal sealed class NamespaceMapping {
    private String _Prefix;
    private String _Uri;

    public NamespaceMapping() {
      this.Prefix = String.Empty;
      this.Uri = String.Empty;
    }

    /// <summary>
    /// Chaining to this() sets empty defaults first; the asserts then require a non-empty prefix
    /// and URI before they replace those defaults.
    /// </summary>
    public NamespaceMapping(String prefix, String uri)
      : this() {
      PELREBEX.Assert.NotNullOrEmpty(prefix);
      PELREBEX.Assert.NotNullOrEmpty(uri);

      this.Prefix = prefix;
      this.Uri = uri;
    }

    internal String Prefix {
      get {
        return this._Prefix;
      }

      set {
        this._Prefix = value;
      }
    }

    internal String Uri {
      get {
        return this._Uri;
      }

      set {
        this._Uri = value;
      }
    }
  }
}

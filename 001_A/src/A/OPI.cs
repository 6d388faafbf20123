/*
 * Generic interface describing a request: an ID of type T0, a URL, primary and fallback output
 * paths, encryption settings, arguments, headers and a result.
 */
namespace A
{
  using System.Collections.Generic;
  using System.Net;

  interface OPI<T0>
  {
    T0 ID { get; set; }

    object Result { get; set; }

    string URL { get; set; }

    string OutputPath { get; set; }

    string FallBackOutputPath { get; set; }

    bool SaveEncrypted { get; set; }

    string EncryptionToken { get; set; }

    /// <summary>
    /// ContinueWith points to another OPI with the same ID type, so requests can be chained.
    /// </summary>
    OPI<T0> ContinueWith { get; set; }

    Dictionary<string, object> Arguments { get; set; }

    WebHeaderCollection WebHeaderCollection { get; set; }

    void J();

    void R(System.Exception I);

    bool Y(string I, bool V);

    T G<T>(string p0, T V);
  }
}

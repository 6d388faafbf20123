/*
 * Generic request contract keyed by an ID of type I. It carries history, result, output and
 * fallback paths, encryption settings, arguments and web headers, and it links to a follow-up
 * request through ContinueWith. It raises two YAQ<I> events, and SI and GI each take a key and a
 * value of their return type.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace A {
  internal interface SFI<I> {
    string History { get; set;}
    void EI(string value);
    I ID { get; set;}
    object Result { get; set;}
    string II { get; set;}
    string OutputPath { get; set;}
    string FallBackOutputPath { get; set;}
    bool SaveEncrypted { get; set;}
    string EncryptionToken { get; set;}
    /// <summary>
    /// Typed as SFI&lt;I&gt; again, so requests can be linked into chains of any length.
    /// </summary>
    SFI<I> ContinueWith { get; set;}
    Dictionary<string,object> Arguments { get; set;}
    WebHeaderCollection WebHeaderCollection { get; set;}

    event EventHandler<Pelvedor.YAQ<I>> C;

    event EventHandler<Pelvedor.YAQ<I>> D;
    void VI();
    void BI(Exception exception);
    bool SI(string key,bool V);
    TValue GI<TValue>(string key,TValue V);
  }
}

namespace A {
    /// <summary>
    /// Implemented by objects that carry a request.
    /// </summary>
    internal interface IRequestHolder {
        YAL Request { get; set; }
    }
}

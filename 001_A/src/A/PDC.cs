namespace A
{
    /// <summary>
    /// Implementers carry a settable request object of type JIB&lt;T&gt;.
    /// </summary>
    interface PDC<T>
    {
        JIB<T> PH { get; set; }
    }
}

namespace A
{
    /// <summary>
    /// Implementers carry a settable cache request (Pelvedor.ICacheRequest).
    /// </summary>
    interface PDC<T>
    {
        Pelvedor.ICacheRequest<T> PH { get; set; }
    }
}

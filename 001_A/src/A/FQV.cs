namespace A
{
  using Pelvedor.Services;
  using System;
  using System.Threading.Tasks;

  interface FQV
  {
    ExternalWebCallResult I(JZV I);
    Task<ExternalWebCallResult> V(JZV I);
    /// <summary>
    /// Callback form; both callbacks default to null.
    /// </summary>
    [Obsolete("Please use ExecuteAsync instead")]
    void J(JZV I, Action V = null, Action<Exception> J = null);
  }
}

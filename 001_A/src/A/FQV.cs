/*
 * Interface that runs a Pelvedor.ExternalWebCall in three ways: blocking with a result, as a Task,
 * or with optional Action and Action<Exception> callbacks.
 */
namespace A
{
  using Pelvedor.Services;
  using System;
  using System.Threading.Tasks;

  interface FQV
  {
    ExternalWebCallResult I(Pelvedor.ExternalWebCall I);
    Task<ExternalWebCallResult> V(Pelvedor.ExternalWebCall I);
    /// <summary>
    /// V is the Task-returning form of the same call.
    /// </summary>
    [Obsolete("Please use ExecuteAsync instead")]
    void J(Pelvedor.ExternalWebCall I, Action V = null, Action<Exception> J = null);
  }
}

/*
 * Interface with an XM event, a bool property QM and a parameterless method EM.
 */
namespace A
{
  using System;

  interface ZAV
  {
    event EventHandler XM;

    bool QM { get; }

    void EM();
  }
}

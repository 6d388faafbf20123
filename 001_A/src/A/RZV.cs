/*
 * Generic interface with one settable property, IN, holding an OPI<I> request.
 */
using Pelvedor.Services;

namespace A
{
  interface RZV<I>
  {
    OPI<I> IN { get; set; }
  }
}

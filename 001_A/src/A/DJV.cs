/*
 * Interface with a single method, DoUnwireEvents, that takes no arguments and returns nothing.
 */
namespace A
{
  interface DJV 
  {
    void DoUnwireEvents();
  }
}

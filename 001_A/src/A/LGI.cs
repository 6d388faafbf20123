/*
 * Interface exposing one event, EY, raised with LGV arguments.
 */
namespace A
{
  internal interface LGI
  {
    event System.EventHandler<LGV> EY;
  }
}

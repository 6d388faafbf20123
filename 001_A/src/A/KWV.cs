/*
 * Delegate taking a single object named ex and returning nothing; CFV's UM event uses it.
 */
namespace A
{
  internal delegate void KWV(object ex);
}

/*
 * Contract of two bool-returning methods, RIV and UIV, each taking an ApplicationItem and a flag.
 */
namespace A {
  internal interface SHV {
    bool RIV(Pelvedor.ApplicationItem I,bool V);
    bool UIV(Pelvedor.ApplicationItem I,bool V);
  }
}

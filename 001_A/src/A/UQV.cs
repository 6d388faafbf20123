using Pelvedor;

namespace A
{
  interface UQV
  {
    void I(ApplicationInfo I);
    void V();
  }
}

/*
 * Generic contract whose members take, return or store values of its type parameter I, plus two
 * read-only ints and a parameterless U.
 */
namespace A {
  internal interface EZI<I>{
    I W(I item);
    I Q(I item);
    I Y { get; set;}
    int H { get;}
    int R { get;}
    void U ();
  }
}

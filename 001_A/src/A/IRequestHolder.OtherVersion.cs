/*
 * Contract for an object that carries a settable Pelvedor NetworkRequest.
 */
namespace A {
    internal interface IRequestHolder {
        Pelvedor.NetworkRequest Request { get; set; }
    }
}

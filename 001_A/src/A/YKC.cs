/*
 * Declares bool-returning checks, with T and G each overloaded across two parameter types.
 */
using System;

namespace A
{
    interface YKC
    {
        bool T(Object T);

        bool T(string T);

        bool C(string T);

        bool D(string T);

        bool G(Pelvedor.IInputControl T);

        bool G(Pelvedor.DataModel.WSInputParameter T);
    }
}

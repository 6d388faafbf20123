/*
 * Declares five overloads of T, each starting with two strings. The extra parameters are a
 * MessageType, an int, both of these, or an Action<int> with trailing params strings.
 */
using System;

namespace A
{
    interface RNC
    {
        void T(string T, string C);

        void T(string T, string C, Pelvedor.Services.MessageType D);

        void T(string T, string C, int D);

        void T(string T, string C, Pelvedor.Services.MessageType D, int G);
        
        void T(string T, string C, System.Action<int> D, params string[] G);
    }
}

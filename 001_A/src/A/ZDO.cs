/*
 * Presentation contract with a parameterless O, J and V taking content (V also takes a completion
 * callback), and N showing a title, a message and string options. It has four C overloads for
 * application or untyped content, each with or without ModalViewOptions.
 */
using Pelvedor;
using Pelvedor.Services;
using System;

namespace A
{
    internal interface ZDO
    {
        void O();
        void J(object content);
        void V(object content, Action onCompleted);
        /// <summary>
        /// onSelected defaults to null and cancelable to false, so callers may omit both, and a
        /// selection is reported as an int.
        /// </summary>
        void N(string title, string message, string[] options, Action<int> onSelected = null, bool cancelable = false);
        void C(Pelvedor.ApplicationItem content);
        void C(Pelvedor.ApplicationItem content, ModalViewOptions options);
        void C(object content);
        void C(object content, ModalViewOptions options);
    }
}

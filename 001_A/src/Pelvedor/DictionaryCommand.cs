using System;

namespace Pelvedor
{
    /// <summary>
    /// Calls a function with one to four string arguments through indexers, ie. command["arg1", "arg2"]
    /// </summary>
    class DictionaryCommand<TResult>
    {
        Func<string[], TResult> _func;
        public DictionaryCommand(Func<string[], TResult> func = null) => _func = func;

        /// <summary>
        /// Throws if constructed without a function, since the default argument leaves the delegate
        /// null.
        /// </summary>
        TResult Invoke(params string[] args) => _func(args);

        /// <summary>
        /// Each indexer packs its keys into an array in the order given, so command["a", "b"] calls
        /// the function with ["a", "b"].
        /// </summary>
        public TResult this[string paramKey] => Invoke(paramKey);
        public TResult this[string paramKey, string paramKey2] => Invoke(paramKey, paramKey2);
        public TResult this[string paramKey, string paramKey2, string paramKey3] => Invoke(paramKey, paramKey2, paramKey3);
        public TResult this[string paramKey, string paramKey2, string paramKey3, string paramKey4] => Invoke(paramKey, paramKey2, paramKey3, paramKey4);
    }
}

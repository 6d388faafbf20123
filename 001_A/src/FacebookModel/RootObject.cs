using System.Collections.Generic;
using Foundation;

namespace FacebookModel
{
    /// <summary>
    /// One page of a Graph API list answer: the entries under "data" and the links to the
    /// neighbouring pages under "paging".
    /// </summary>
    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class RootObject<T>
    {
        public List<T> data { get; set; }
        public Paging paging { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Paging
    {
        /// <summary>
        /// URL of the following page; missing or empty on the last page.
        /// </summary>
        public string next { get; set; }
        public string previous { get; set; }
        public Cursors cursors { get; set; }
    }

    [Preserve (AllMembers = true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    class Cursors
    {
        public string before { get; set; }
        public string after { get; set; }
    }
}

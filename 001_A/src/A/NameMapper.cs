/*
 * Keeps two static registries that map a name to a list of types in numbered slots, and checks
 * them against a model. Registering fills the slot at a given index and never overwrites a filled
 * one. Lookups return the type at that index, and the first registry falls back to any filled
 * slot. Y(CJL) walks the model's entries, compares the numbered items declared for each with the
 * filled slots, and logs one summary of unregistered names and missing indexes. The dictionaries
 * and lists are used without locking.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
    /// <summary>
    /// One registry slot: the label given at registration and the registered type.
    /// </summary>
    internal sealed class FSL
    {
        public FSL()
        {
        }

        public string Q;

        public Type N;
    }

    internal static class ASL
    {
        internal static Type T;
     
        /// <summary>
        /// Both registries compare keys case-insensitively under the invariant culture, so names
        /// that differ only in case share one list.
        /// </summary>
        private static Dictionary<string, List<FSL>> Q = new Dictionary<string, List<FSL>>(StringComparer.InvariantCultureIgnoreCase);

        private static Dictionary<string, List<FSL>> N = new Dictionary<string, List<FSL>>(StringComparer.InvariantCultureIgnoreCase);

        internal static string J = OJK.N(10699);

        internal static string I = OJK.N(110328);

        /// <summary>
        /// Names skipped by the unregistered-name check in Y(CJL); starts empty.
        /// </summary>
        private static string[] X = new string[0];

        internal static Dictionary<string, List<FSL>> ao_
        {
            get
            {
                return ASL.Q;
            }
        }

        internal static Dictionary<string, List<FSL>> ap_
        {
            get
            {
                return ASL.N;
            }
        }

        /// <summary>
        /// Pads the list with nulls up to index, then fills that slot only if it is empty. Example:
        /// an empty list with index 2 becomes [null, null, entry] and the method returns true; a
        /// second call for index 2 returns false and keeps the first entry.
        /// </summary>
        private static bool Y(List<FSL> entries, Type type, string name, int index)
        {
            while (entries.Count <= index)
            {
                entries.Add(null);
            }
            bool result;
            if (entries[index] == null)
            {
                entries[index] = new FSL
                {
                    Q = name,
                    N = type
                };
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        internal static Type Y(string name)
        {
            return ASL.Y(name, 0);
        }

        /// <summary>
        /// Looks up the first registry with fallback, so a missing index still yields another type
        /// registered under that name. Only an unknown name, or a list with no filled slots, gives
        /// null. A miss is logged at a level chosen by the environment.
        /// </summary>
        internal static Type Y(string name, int index)
        {
            FSL fsl = ASL.Y(ASL.Q, name, index, true);
            Type result;
            if (fsl != null)
            {
                result = fsl.N;
            }
            else
            {
                YK yk;
                if (UBL.IL == Pelvedor.AMEnvironment.Production)
                {
                    yk = YK.U(OJK.N(109687), new object[]
                        {
                            name,
                            index
                        });
                }
                else
                {
                    yk = YK.QL(OJK.N(109687), new object[]
                    {
                        name,
                        index
                    });
                }
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Uses the second registry without fallback, so a missing index gives null even when other
        /// indexes of the name are filled.
        /// </summary>
        internal static Type D(string name, int index)
        {
            FSL fsl = ASL.Y(ASL.N, name, index, false);
            Type result;
            if (fsl != null)
            {
                result = fsl.N;
            }
            else
            {
                YK yk;
                if (UBL.IL == Pelvedor.AMEnvironment.Production)
                {
                    yk = YK.U(OJK.N(109758), new object[]
                        {
                            name,
                            index
                        });
                }
                else
                {
                    yk = YK.QL(OJK.N(109758), new object[]
                    {
                        name,
                        index
                    });
                }
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the entry at index if it is filled; otherwise, when fallbackToAny is set, the
        /// filled entry with the lowest index. An unknown name gives null.
        /// </summary>
        internal static FSL Y(Dictionary<string, List<FSL>> registry, string name, int index, bool fallbackToAny)
        {
            FSL result;
            List<FSL> list;
            if (!registry.TryGetValue(name, out list))
            {
                result = null;
            }
            else
            {
                if (index < list.Count)
                {
                    if (list[index] != null)
                    {
                        result = list[index];
                        return result;
                    }
                }
                if (fallbackToAny)
                {
                    result = Enumerable.FirstOrDefault<FSL>(list, entry => entry != null);
                }
                else
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Registers at index 0 with a fixed label from OJK.N.
        /// </summary>
        internal static void Y(Type type, string name)
        {
            ASL.Y(type, name, 0, OJK.N(5942));
        }

        /// <summary>
        /// The list for a name is created on first use. A second registration for a filled slot is
        /// logged and ignored, so the first type wins.
        /// </summary>
        internal static void Y(Type type, string name, int index, string label)
        {
            List<FSL> list;
            if (!ASL.Q.TryGetValue(name, out list))
            {
                list = new List<FSL>();
                ASL.Q.Add(name, list);
            }
            if (!ASL.Y(list, type, label, index))
            {
                YK yk = YK.U(OJK.N(109835), new object[]
                {
                    name,
                    index
                });
            }
        }

        /// <summary>
        /// Same as the overload above, but for the second registry.
        /// </summary>
        internal static void D(Type type, string name, int index, string label)
        {
            List<FSL> list;
            if (!ASL.N.TryGetValue(name, out list))
            {
                list = new List<FSL>();
                ASL.N.Add(name, list);
            }
            if (!ASL.Y(list, type, label, index))
            {
                YK yk = YK.U(OJK.N(109922), new object[]
                {
                    name,
                    index
                });
            }
        }

        /// <summary>
        /// Collects the model items whose numeric Value has no filled slot, formats each with its
        /// value and name, and returns one message, or null when every item is covered. Example:
        /// items with Values 0 and 3 against entries [A, B] report only 3, which lies past the end
        /// of the list.
        /// </summary>
        internal static string Y(string name, List<CJL.XJL> items, List<FSL> entries)
        {
            List<string> list = new List<string>();
            using (List<CJL.XJL>.Enumerator enumerator = items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CJL.XJL current = enumerator.Current;
                    FSL fsl = null;
                    if (current.Value < entries.Count)
                    {
                        fsl = entries[current.Value];
                    }
                    if (fsl == null)
                    {
                        list.Add(string.Format(OJK.N(10512), current.Value, current.Name));
                    }
                }
            }
            if (list.Count > 0)
            {
                return string.Format(OJK.N(110023), name, list.Count, string.Join(OJK.N(4046), list));
            }
            return null;
        }

        /// <summary>
        /// A null model does nothing.
        /// </summary>
        internal static void Y(CJL model)
        {
            if (model != null)
            {
                List<string> list = new List<string>();
                List<string> list2 = new List<string>();
                List<string> list3 = new List<string>();
                try
                {
                    using (Dictionary<string, CJL.PJL>.Enumerator enumerator = model.T.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, CJL.PJL> entry = enumerator.Current;
                            List<FSL> list4;
                            // Names in the first registry get one field's items checked against
                            // their slots. Names not in it, not obsolete and not ignored are
                            // collected as unregistered and split by the G flag.
                            if (ASL.ao_.TryGetValue(entry.Value.Name, out list4))
                            {
                                List<CJL.XJL> list5 = null;
                                try
                                {
                                    // Any exception while reading the field or its items is
                                    // swallowed; the list stays null and the comparison is
                                    // skipped.
                                    if (entry.Value[OJK.N(66277)] != null)
                                    {
                                        list5 = entry.Value[OJK.N(66277)].DataType.Items;
                                    }
                                }
                                catch
                                {
                                }
                                if (list5 != null)
                                {
                                    string text = ASL.Y(entry.Value.Name, list5, list4);
                                    if (text != null)
                                    {
                                        list3.Add(text);
                                    }
                                }
                            }
                            else if (!entry.Value.IsObsolete)
                            {
                                if (Enumerable.FirstOrDefault<string>(ASL.X, ignored => ignored.Equals(entry.Value.Name, StringComparison.InvariantCultureIgnoreCase)) == null)
                                {
                                    if (entry.Value.G)
                                    {
                                        list.Add(entry.Value.Name);
                                    }
                                    else
                                    {
                                        list2.Add(entry.Value.Name);
                                    }
                                }
                            }
                            List<FSL> list6;
                            // Compares a different field's items with the second registry's slots.
                            if (ASL.ap_.TryGetValue(entry.Value.Name, out list6))
                            {
                                List<CJL.XJL> list7 = null;
                                try
                                {
                                    if (entry.Value[OJK.N(42799)] != null)
                                    {
                                        list7 = entry.Value[OJK.N(42799)].DataType.Items;
                                    }
                                }
                                catch
                                {
                                }
                                if (list7 != null)
                                {
                                    string text2 = ASL.Y(entry.Value.Name, list7, list6);
                                }
                            }
                        }
                        return;
                    }
                }
                finally
                {
                    // The summary is built in finally, so it is logged even when the walk throws
                    // partway. Groups are ordered as unregistered names without G, names with
                    // missing indexes, then unregistered names with G; a different message is
                    // logged when all groups are empty.
                    List<string> list8 = new List<string>();
                    if (list2.Count > 0)
                    {
                        list8.Add(string.Format(OJK.N(110084), list2.Count, string.Join(OJK.N(4046), list2)));
                    }
                    if (list3.Count > 0)
                    {
                        list8.Add(string.Format(OJK.N(110133), list3.Count, string.Join(OJK.N(4046), list3)));
                    }
                    if (list.Count > 0)
                    {
                        list8.Add(string.Format(OJK.N(110186), list.Count, string.Join(OJK.N(4046), list)));
                    }
                    if (list8.Count > 0)
                    {
                        YK yk = YK.QL(OJK.N(110245), new object[]
                        {
                            string.Join(OJK.N(110286), list8)
                        });
                    }
                    else
                    {
                        YK yk2 = YK.H(OJK.N(11572), OJK.N(110291), new object[0]);
                    }
                }
            }
        }
    }
}

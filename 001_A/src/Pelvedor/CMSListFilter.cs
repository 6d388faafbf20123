/*
 * Builds and combines row predicates over list content. A CMSListFilter is both a filter and a
 * list of child filters, so filters can nest. The static Create turns an attribute name into one
 * filter, and wraps it in one linked layer per exploded code when the name has dots. The instance
 * Create adds that result as a child. FirstLevelFilter folds the children whose output is not
 * constant into one predicate, joined with OR at the User level and with AND otherwise. ToString,
 * hashing and equality all rest on the text of those same children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Pelvedor
{
    internal sealed class CMSListFilter : List<ICMSListFilter>, ICMSListFilter
    {
        /// <summary>
        /// Chooses how children combine in FirstLevelFilter: at User any one child may pass, and at
        /// every other level all of them must pass.
        /// </summary>
        internal enum Level
        {
            ListDefinition,
            User
        }

        internal enum WhereType
        {
            Equal,
            NotEqual,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual,
            Contains,
            Exists
        }

        private Level m_Level;
        private CMSListDefinition m_ListDefinition;

        public Level type
        {
            get
            {
                return m_Level;
            }
        }

        public CMSListDefinition ListDefinition
        {
            get
            {
                return m_ListDefinition;
            }
        }

        public CMSListFilter(CMSListDefinition p_Def, Level p_Level)
        {
            m_ListDefinition = p_Def;
            m_Level = p_Level;
        }

        /// <summary>
        /// Returns null when a dotted name fails to explode. A name without a dot becomes a single
        /// filter against the given definition.
        /// </summary>
        public static ICMSListFilter Create(CMSListDefinition p_ListDefinition, string p_AttributeName, WhereType p_WhereType, object p_value)
        {
            if(p_AttributeName.Contains('.'))
            {
                List<CMSDoubleFieldCode> codes;
                List<ICMSListFilter> filters;
                string finalAttribute;
                bool bSuceeded = p_ListDefinition.Explode(p_AttributeName, out codes, out finalAttribute, out filters);

                if (bSuceeded)
                {
                    // The innermost filter tests the final attribute against the list that the
                    // last exploded code points to.
                    CMSDoubleFieldCode firstCode = codes.LastOrDefault();
                    CMSListDefinition def = firstCode.member;
                    ICMSListFilter realFilter = new DefinitiveSubLevelFilter(def, finalAttribute, p_WhereType, p_value);
                    // Wrapping in reverse order leaves the first code outermost: for codes [a, b]
                    // the result is Linked(a, Linked(b, Definitive)).
                    IEnumerable<CMSDoubleFieldCode> enumReversed = codes.Reverse<CMSDoubleFieldCode>();
                    foreach (CMSDoubleFieldCode code in enumReversed)
                    {
                        realFilter = new LinkedSubLevelFilter(code, realFilter);
                    }
                    return realFilter;
                }
                else
                {
                    Log.Exception("Failed to Explode variable ({1}) for list definition {0}", p_ListDefinition, p_AttributeName);
                    return null;
                }
            }
            else
            {
                return new DefinitiveSubLevelFilter(p_ListDefinition, p_AttributeName, p_WhereType, p_value);
            }
        }

        /// <summary>
        /// Only a successful build is added as a child. A null from the static Create is passed
        /// back and leaves the list unchanged.
        /// </summary>
        public ICMSListFilter Create(string p_AttributeName, WhereType p_WhereType, object p_value)
        {
            ICMSListFilter ret = Create(m_ListDefinition, p_AttributeName, p_WhereType, p_value);
            if (ret != null)
            {
                Add(ret);
            }
            return ret;
        }

        private bool AnyFilterFulfilled(IList<Func<CMSListContent,bool>> p_Filters, CMSListContent p_Item)
        {
            foreach (Func<CMSListContent, bool> filter in p_Filters)
            {
                if (filter(p_Item)) return true;
            }
            return false;
        }
        
        private bool AllFiltersFulfilled(IList<Func<CMSListContent, bool>> p_Filters, CMSListContent p_Item)
        {
            foreach (Func<CMSListContent, bool> filter in p_Filters)
            {
                if (!filter(p_Item)) return false;
            }
            return true;
        }

        public Func<CMSListContent, bool> FirstLevelFilter
        {
            get
            {
                // Children with constant output are left out, and if none remain the predicate
                // accepts every item.
                if (this.Where(f => !f.ConstOutput).Select(f => f.FirstLevelFilter).ToList().Count == 0) return content => true;
                // The list is built when the getter runs, so children added later are not seen by
                // the predicate it returns.
                List<Func<CMSListContent, bool>> filters = this.Where(f => !f.ConstOutput).Select(f => f.FirstLevelFilter).ToList();

                if (m_Level == Level.User)
                {
                    return (content => this.AnyFilterFulfilled(filters, content));
                }
                else
                {
                    return content => this.AllFiltersFulfilled(filters, content);
                }
            }
        }

        public bool ConstOutput
        {
            get
            {
                // True when no child has varying output, which includes a filter with no children.
                return this.FirstOrDefault(e => !e.ConstOutput) == null;
            }
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Two filters count as equal when their ToString texts give the same hash, so children
        /// with constant output do not affect equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            CMSListFilter filter = obj as CMSListFilter;
            if (filter == null)
            {
                return false;
            }

            int hashCode = filter.GetHashCode();
            return hashCode.Equals(GetHashCode());
        }

        public override string ToString()
        {
            // The level name sits on its own line between children: two children x and y at the
            // User level give the lines [, x, User, y, ] in that order.
            return "\n[\n" + String.Join(String.Format("\n{0}\n", m_Level.ToString()), this.Where(e => !e.ConstOutput).Select(e => String.Format("{0}", e))) + "\n]";
        }
    }
}

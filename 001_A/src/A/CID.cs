/*
 * Builds text, or a single value, from a template by turning it into an ordered list of parts,
 * each an HMD whose R getter computes its value on every read. Handlers, keyed case-insensitively
 * by a placeholder's key, turn the rest of the placeholder's text into a part; the YD overloads
 * register or remove them, and when none exist at first use a default set is installed.
 * EnsureParsed runs Parse once, under a lock, so handlers must be in place before the first call
 * to YD(object) or EJJ.XD. Rendering joins every non-null part, while EJJ.XD returns a lone part's
 * raw value. Parts read DataObject, the current CMS item or shared RCD state when they are
 * evaluated.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Expressions;
    using Pelvedor.Scripting.Internals;

    internal sealed class CID : EJJ
    {
        /// <summary>
        /// Lock that makes the one-time handler setup and parse in EnsureParsed happen once, even
        /// if several callers reach it together.
        /// </summary>
        private object          syncRoot  = new object();
        /// <summary>
        /// Parts in template order, filled by Parse and the handler actions; entries can be null
        /// when CreateStylePart or CreateContentPart returns null, and consumers skip those.
        /// </summary>
        private List<CID.HMD>        parts  = new List<CID.HMD>();
        /// <summary>
        /// The comparer makes keys case-insensitive, and Dictionary.Add throws on a key already
        /// present, so registering the same key twice fails.
        /// </summary>
        private Dictionary<string, Action<string>> handlers  =
            new Dictionary<string, Action<string>>(StringComparer.InvariantCultureIgnoreCase);
        private StringBuilder   builder;
        /// <summary>
        /// Set once Parse has finished; handler changes after that no longer affect the parts.
        /// </summary>
        private bool            initialized;

        /// <summary>
        /// Marker that Parse puts in place of each handled placeholder and then splits on.
        /// </summary>
        private static readonly string[] Separators = new string[]
        {
            KNU.D(108633),
        };

        private const string    Dot = ".";
        private const string    EmptyBraces = "{}";
        private const string    SpacedBraces = "{ }";
        private string          template;
        private object          dataObject;
        private ApplicationItem             applicationItem;

        internal string Template
        {
            get { return this.template; } set { this.template = value; }
        }

        internal object DataObject
        {
            get { return this.dataObject; } set { this.dataObject = value; }
        }

        internal ApplicationItem ApplicationItem
        {
            get { return this.applicationItem; } set { this.applicationItem = value; }
        }

        /// <summary>
        /// A null template is stored as an empty string so EnsureParsed and Parse can call string
        /// methods on it without checks.
        /// </summary>
        public CID(string template = null) { this.Template = template ?? string.Empty; }

        /// <summary>
        /// Remove supported keys.
        /// </summary>
        /// <param name="keys">The collection of keys to be removed.</param>
        /// <returns>The invoked CID instance.</returns>
        internal CID YD(params string[] keys)
        {
            if (this.handlers == null || this.handlers.Count < 1)
            {
                return this;
            }

            // With no keys every handler is dropped; since EnsureParsed installs its defaults
            // whenever the dictionary is empty, clearing before the first render brings the
            // defaults back rather than leaving none.
            if (keys == null || keys.Length < 1)
            {
                this.handlers.Clear();
            }
            else
            {
                // All serves only as a loop: RemoveHandler returns true for every key, so each
                // key, present or not, is visited.
                keys.All(this.RemoveHandler);
            }

            return this;
        }

        /// <summary>
        /// Add supported key sign <paramref name="sign"/>.
        /// </summary>
        /// <param name="sign">The key sign to add.</param>
        /// <returns>The invoked CID instance.</returns>
        internal CID YD(string sign, Func<string, string> converter = null)
        {
            THD.V(sign);
            // The key is normalised to end with the KNU.D(4164) value, so a sign given with or
            // without it maps to the same key, and the second such Add throws. The handler applies
            // converter, when given, to the placeholder's remaining text before building a content
            // part.
            this.handlers.Add(
                sign.EndsWith(KNU.D(4164))
                    ? sign
                    : sign + KNU.D(4164),
                r => this.parts.Add(this.CreateContentPart(converter != null ? converter(r) : r, this)));
            return this;
        }

        /// <summary>
        /// Registers the empty key for literal text; because the dictionary is then non-empty,
        /// EnsureParsed will not add its defaults, and a second registration of the empty key makes
        /// Add throw.
        /// </summary>
        internal CID YD()
        {
            this.handlers.Add(string.Empty, this.AddLiteral);
            return this;
        }

        /// <summary>
        /// Tries a property found through XFD.X on the runtime type first, formatted by
        /// Convert.ToString so a null property value becomes an empty string; otherwise, for an
        /// IDictionary&lt;string,string&gt;, the entry with that name, a null entry giving an empty
        /// string. Returns null when neither matches.
        /// </summary>
        private object GetPropertyValue(object source, string name)
        {
            PropertyInfo property = XFD.X(source.GetType(), name);
            if (null == property)
            {
                // Look in the dictionaries.
                IDictionary<string, string> dictionary = source as IDictionary<string, string>;
                if (null != dictionary)
                {
                    if (dictionary.ContainsKey(name))
                    {
                        return (dictionary[name] ?? string.Empty).ToString();
                    }
                }

                return null;
            }
            else
            {
                return Convert.ToString(property.GetValue(source, null));
            }
        }

        /// <summary>
        /// A custom property named key, compared ignoring case, wins; otherwise GetPropertyValue is
        /// used. A source that is not an ApplicationItem yields null.
        /// </summary>
        private CID.HMD CreateWidgetPart(string key, Func<object> getItem)
        {
            return new ValuePart<ApplicationItem>()
                   {
                       Source = () => getItem() as ApplicationItem,
                       Selector = item => item == null
                                    ? null
                                    : item.CustomProperties.AllKeys.Contains(
                                            key,
                                            StringComparer.OrdinalIgnoreCase)
                                        ? item[key]
                                        : this.GetPropertyValue(item, key),
                   };
        }

        /// <summary>
        /// Only when the ApplicationInfo has an ApplicationWidget are three checks made, in order:
        /// the KNU.D(126323) key returns the widget's Image, a widget custom property of that name
        /// returns its value, and the KNU.D(12341) key returns the info's Id as text, so a custom
        /// property of the same name hides the Id. Other keys, and all keys without a widget, fall
        /// back to a lookup on the ApplicationInfo itself, not the widget.
        /// </summary>
        private HMD CreateApplicationPart(string key, Func<object> getItem)
        {
            return new ValuePart<ApplicationInfo>()
                   {
                       Source = () => getItem() as ApplicationInfo,
                       Selector = item =>
                           {
                               if (item == null)
                               {
                                   return null;
                               }

                               ApplicationItem appWidget = item.ApplicationWidget;
                               if (appWidget != null)
                               {
                                   if (string.Equals(
                                           key,
                                           KNU.D(126323),
                                           StringComparison.OrdinalIgnoreCase))
                                   {
                                       return appWidget.Image;
                                   }
                                   else if (appWidget.CustomProperties.AllKeys.Contains(
                                                key,
                                                StringComparer.
                                                    OrdinalIgnoreCase))
                                   {
                                       return appWidget[
                                           key];
                                   }
                                   else if (string.Equals(
                                                key,
                                                KNU.D(12341),
                                                StringComparison.OrdinalIgnoreCase))
                                   {
                                       return item.Id.ToString();
                                   }
                               }

                               return this.GetPropertyValue(item, key);
                           },
                   };
        }

        /// <summary>
        /// getData is called on every evaluation, so the part follows later changes to DataObject,
        /// such as an object passed to YD(object).
        /// </summary>
        private CID.HMD CreateObjectPart(string key, Func<object> getData)
        {
            return new ValuePart<object>()
                   {
                       Source = getData,
                       Selector = (object data) =>
                           {
                               if (data == null)
                               {
                                   return null;
                               }
                               else
                               {
                                   return this.GetPropertyValue(data, key);
                               }
                           },
                   };
        }

        /// <summary>
        /// Each coordinate answers to two alias keys; any other key gives an empty string.
        /// MyLocation is read anew on every evaluation.
        /// </summary>
        private CID.HMD CreateLocationPart(string key)
        {
            return new ValuePart<object>()
                   {
                       Selector = (object _) =>
                           {
                               if (string.Equals(key, KNU.D(16551), StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(key, KNU.D(16534), StringComparison.OrdinalIgnoreCase))
                               {
                                   return RCD.JCD.H.MyLocation.Latitude;
                               }
                               else if (string.Equals(key, KNU.D(16577), StringComparison.OrdinalIgnoreCase) ||
                                        string.Equals(key, KNU.D(16558), StringComparison.OrdinalIgnoreCase))
                               {
                                   return RCD.JCD.H.MyLocation.Longitude;
                               }

                               return string.Empty;
                           },
                   };
        }

        /// <summary>
        /// No user, or an unmatched key, gives an empty string.
        /// </summary>
        private CID.HMD CreateUserPart(string key)
        {
            return new ValuePart<object>()
                   {
                       Selector = (object _) =>
                           {
                               ApplicationUser user = RCD.JCD.H.C.ApplicationUserInstance;
                               if (user != null)
                               {
                                   if (string.Equals(key, KNU.D(15847), StringComparison.OrdinalIgnoreCase))
                                   {
                                       // An address equal to the KNU.D(200008) value is returned
                                       // as null instead.
                                       return user.EmailAddress == KNU.D(200008) ? null : user.EmailAddress;
                                   }
                                   else if (string.Equals(key, KNU.D(18029), StringComparison.OrdinalIgnoreCase))
                                   {
                                       return user.FullName;
                                   }
                                   else if (string.Equals(key, KNU.D(12341), StringComparison.OrdinalIgnoreCase))
                                   {
                                       // Yields the text of FHD.V applied to two values, VTD.V of
                                       // the user's AccountId and of RCD.JCD.H.C.Id, in that
                                       // order.
                                       return FHD.V(new int[] { VTD.V(user.AccountId), VTD.V(RCD.JCD.H.C.Id) }).ToString();
                                   }
                                   else if (string.Equals(
                                                key,
                                                KNU.D(158392),
                                                StringComparison.OrdinalIgnoreCase))
                                   {
                                       return user.Level.ToString();
                                   }
                                   else if (string.Equals(
                                                key,
                                                KNU.D(15932),
                                                StringComparison.OrdinalIgnoreCase) ||
                                            string.Equals(
                                                key,
                                                KNU.D(15955),
                                                StringComparison.OrdinalIgnoreCase))
                                   {
                                       // Both alias keys above map to the phone number.
                                       return user.PhoneNumber;
                                   }
                               }

                               return string.Empty;
                           },
                   };
        }

        /// <summary>
        /// Values here are not all strings: DateTime.Now is returned as a DateTime, so EJJ.XD on a
        /// single-part template returns the DateTime itself, while YD(object) passes it through
        /// LJ.aeo.
        /// </summary>
        private CID.HMD CreateDevicePart(string key)
        {
            return new ValuePart<object>()
                   {
                       Selector = (object _) =>
                           {
                               if (string.Equals(key, KNU.D(98011), StringComparison.OrdinalIgnoreCase))
                               {
                                   return OSD.PlatformOS;
                               }
                               else if (string.Equals(
                                            key,
                                            KNU.D(95483),
                                            StringComparison.OrdinalIgnoreCase))
                               {
                                   return OSD.PlatformName;
                               }
                               else if (string.Equals(key, KNU.D(158454), StringComparison.OrdinalIgnoreCase))
                               {
                                   return OSD.Model;
                               }
                               else if (string.Equals(key, KNU.D(12341), StringComparison.OrdinalIgnoreCase))
                               {
                                   // This uses user.Id, where the user part uses AccountId. With
                                   // no user the branch ends without a return and control reaches
                                   // the empty-string return below, as for an unknown key.
                                   ApplicationUser user = RCD.JCD.H.C.ApplicationUserInstance;
                                   if (user != null)
                                   {
                                       return FHD.V(new int[] { VTD.V(user.Id), VTD.V(RCD.JCD.H.C.Id) }).ToString();
                                   }
                               }
                               else if (string.Equals(key, KNU.D(567061), StringComparison.OrdinalIgnoreCase))
                               {
                                   return DateTime.Now;
                               }
                               else if (string.Equals(key, KNU.D(95728), StringComparison.OrdinalIgnoreCase))
                               {
                                   // The key itself is passed as the first argument to OSD.MD,
                                   // with an empty string as the second.
                                   return OSD.MD(KNU.D(95728), string.Empty);
                               }
                               else if (string.Equals(key, KNU.D(95673), StringComparison.OrdinalIgnoreCase))
                               {
                                   return XU.U;
                               }

                               return string.Empty;
                           },
                   };
        }

        /// <summary>
        /// Unlike the other factories, this fixes the Style when the part is built: DataObject if
        /// it is a Style, else RCD.JCD.H.O.OR, and null when RCD.JCD.H.O is null. A null result is
        /// still added to parts by the handler.
        /// </summary>
        private HMD CreateStylePart(string key, CID owner, bool alternate = false)
        {
            if (string.IsNullOrEmpty(key) || owner == null)
            {
                return null;
            }

            // A key without a dot gets the KNU.D(108421) value put in front of it.
            if (key.Contains('.') == false)
            {
                key = KNU.D(108421) + key;
            }

            Style style = this.DataObject as Style;
            if (style == null)
            {
                ApplicationItem widget = RCD.JCD.H.O;
                if (widget == null)
                {
                    return null;
                }

                style = RCD.JCD.H.O.OR;
            }

            // For a key a.b.c, the first character of a selects the branch, b is the name looked
            // up and c is ignored.
            string[] keyParts = key.Split('.');

            switch (keyParts[0][0])
            {
                // Keys whose first segment starts with 'f' read YZ.T by name and ignore the
                // resolved style.
                case 'f':
                    return new ValuePart<object>()
                           {
                               Selector = (object _) => { return YZ.T[keyParts[1]]; },
                           };

                // Other keys pass the style's N entry to EE.D with true and the alternate flag,
                // the only difference between the two style handlers.
                default:
                    return new ValuePart<object>()
                           {
                               Selector = (object _) =>
                                   {
                                       return EE.D(
                                           style.N[keyParts[1]],
                                           true,
                                           alternate);
                                   },
                           };
            }
        }

        /// <summary>
        /// Walks depth-first, one level per entry of elements, with XFD.apl listing the children
        /// for that level's element and key; at depth elements.Count the string of the item's value
        /// named name is added. For two levels where each item has two children, four values are
        /// added in traversal order.
        /// </summary>
        private void CollectValues(List<string> values, CMSListContent item, int level, List<EGJ> elements, List<STD> keys, string name)
        {
            if (level < elements.Count)
            {
                foreach (CMSListContent child in XFD.apl(item, elements[level], keys[level]))
                {
                    this.CollectValues(values, child, level + 1, elements, keys, name);
                }
            }
            else
            {
                values.Add(LJ.aeo(item.GetValue(name)));
            }
        }

        /// <summary>
        /// DataObject itself when it is a CMSListContent, else the CurrentItem of the ScreenProxy
        /// held by the KNU.D(44003) variable of a Scope DataObject; otherwise null.
        /// </summary>
        private CMSListContent GetCurrentItem(CID owner)
        {
            CMSListContent currentItem = owner.DataObject as CMSListContent;
            if (currentItem == null)
            {
                Scope scope = owner.DataObject as Scope;
                if (scope != null)
                {
                    ScreenProxy screenProxy = scope.GetVariable(
                            KNU.D(44003))
                        .Value as ScreenProxy;
                    if (screenProxy != null)
                    {
                        currentItem = screenProxy.CurrentItem;
                    }
                }
            }

            return currentItem;
        }

        /// <summary>
        /// The branch is chosen when the part is built: a key containing the KNU.D(2643) value,
        /// with a current item present, is a path into linked CMS lists; any other key names a
        /// field of the current item. Both kinds re-read the current item at evaluation.
        /// </summary>
        private HMD CreateContentPart(string key, CID owner)
        {
            if (string.IsNullOrEmpty(key) || owner == null)
            {
                return null;
            }

            CMSListContent currentItem = this.GetCurrentItem(owner);
            if (key.Contains(KNU.D(2643)) && currentItem != null)
            {
                List<EGJ> elementNames;
                List<STD> newElementKey;
                string newElementName;
                XND externalCMSList;

                // CmsData is locked while the list for the item's CMSListId is looked up; the
                // plain-field branch below takes the same lock.
                lock (RCD.MitaDex.VJ.CmsData)
                {
                    externalCMSList =
                        RCD.MitaDex.VJ.CmsData.U(currentItem.CMSListId);
                }

                // With no list, a message is logged through IU.O and a null part is returned,
                // which rendering skips.
                if (externalCMSList == null)
                {
                    IU.O(KNU.D(108434));

                    return null;
                }

                // XFD.apk splits the key into element path, final field name and per-level keys;
                // when it returns false, the else branch makes a part whose value is the key text
                // itself.
                if (XFD.apk(
                    externalCMSList,
                    key,
                    out elementNames,
                    out newElementName,
                    out newElementKey))
                {
                    OGJ externalDataField = null;
                    // The field descriptor comes from the last list on the path, matched by name
                    // ignoring case; FieldPart may post-process values through it.
                    XND lastCMSList = elementNames.LastOrDefault().Z;
                    if (lastCMSList.XD != null)
                    {
                        externalDataField =
                            lastCMSList.XD.FirstOrDefault(
                                item => string.Equals(item.Name, newElementName, StringComparison.OrdinalIgnoreCase));
                    }

                    return new FieldPart(
                        externalDataField,
                        () => this.GetCurrentItem(owner),
                        (CMSListContent data) =>
                            {
                                if (data == null)
                                {
                                    return null;
                                }

                                // A final name ending in '+' asks for every reachable value: the
                                // '+' is dropped, CollectValues gathers values under all branches,
                                // and they are sorted with the default string comparer and joined
                                // with the KNU.D(7348) value. Gathered values b and a give a, the
                                // separator, then b.
                                if (newElementName.Length > 0 && newElementName.LastIndexOf('+') == newElementName.Length - 1)
                                {
                                    string newName = newElementName.Substring(0, (newElementName.Length - 1));
                                    List<string> result = new List<string>();
                                    this.CollectValues(result, data, 0, elementNames, newElementKey, newName);
                                    var newData  = result.OrderBy(item => item);
                                    StringBuilder sb = new StringBuilder();
                                    foreach (string s in newData)
                                    {
                                        if (sb.Length != 0)
                                          sb.Append(KNU.D(7348));
                                        sb.Append(s);

                                    }
                                    return  sb.ToString();
                                }

                                // Otherwise the path is followed one step at a time; if a step
                                // finds nothing, the parent item is asked for the full original
                                // key instead of the final name.
                                for (int i = 0; i < elementNames.Count; i++)
                                {
                                    CMSListContent parentCMSListContent = data;
                                    data = XFD.X(data, elementNames[i], newElementKey[i]);
                                    if (data == null)
                                    {
                                        return parentCMSListContent.GetValue(key);
                                    }
                                }

                                return data.GetValue(newElementName);
                            });
                }
                else
                {
                    return new ValuePart<CMSListContent>()
                           {
                               Source = () => null,
                               Selector = (CMSListContent _) => key,
                           };
                }
            }
            else
            {
                // The field descriptor is looked up once, at build time, and only when a current
                // item and RCD.MitaDex.VJ both exist; without it FieldPart passes values
                // unchanged.
                OGJ currentDataField = null;
            
                if (currentItem != null)
                {
                    if (RCD.MitaDex.VJ != null)
                    {
                        XND externalCMSList;
                        lock (RCD.MitaDex.VJ.CmsData)
                        {
                            externalCMSList =
                                RCD.MitaDex.VJ.CmsData.U(currentItem.CMSListId);
                        }

                        if (externalCMSList != null && externalCMSList.XD != null)
                        {
                            currentDataField = externalCMSList.XD.FirstOrDefault(item => string.Equals(item.Name, key, StringComparison.OrdinalIgnoreCase));
                        }
                    }
                }

                return new FieldPart(
                    currentDataField,
                    () => this.GetCurrentItem(owner),
                    (CMSListContent data) =>
                        {
                            if (data != null)
                            {
                                return data.GetValue(key);
                            }

                            return string.Empty;
                        });
            }
        }

        private CID.HMD CreateLiteralPart(string text)
        {
            return new ValuePart<CMSListContent>()
                   {
                       Selector = (CMSListContent _) => text,
                   };
        }

        /// <summary>
        /// The text is parsed at once in the ExpressionPart constructor, so parse errors surface
        /// during Parse, while the data is read only at evaluation.
        /// </summary>
        private HMD CreateExpressionPart(string expressionText)
        {
            return new ExpressionPart(expressionText, () => this.DataObject);
        }

        #region - Core implementation -

        /// <summary>
        /// With no registered handlers, a template whose only '{' and only KNU.D(108497) occurrence
        /// both sit at index 0 gets just the KNU.D(108508) content handler; LastIndexOf returning 0
        /// means the sole occurrence is the first character. Any other template gets the full
        /// default set.
        /// </summary>
        private void EnsureParsed()
        {
            lock (this.syncRoot)
            {
                if (this.initialized)
                {
                    return;
                }

                if (this.handlers.Count < 1)
                {
                    if (this.Template.LastIndexOf('{') == 0
                        && this.Template.LastIndexOf(KNU.D(108497)) == 0)
                    {
                        this.handlers.Add(KNU.D(108508), r => this.parts.Add(this.CreateContentPart(r, this)));

                    }
                    else
                    {
                        // The empty key takes literal text; each other key routes to one factory,
                        // with two pairs of keys sharing a factory and the style keys differing
                        // only in the alternate flag.
                        this.handlers.Add(
                            string.Empty,
                            r => this.parts.Add(this.CreateLiteralPart(r)));

                        this.handlers.Add(
                            KNU.D(108519),
                            r => this.parts.Add(
                                     this.CreateApplicationPart(
                                         r,
                                         () => RCD.JCD.H.C)));

                        this.handlers.Add(
                            KNU.D(108528),
                            r => this.parts.Add(
                                     this.CreateWidgetPart(
                                         r,
                                         () =>
                                             {
                                                 // The widget is fetched on first evaluation and kept
                                                 // in ApplicationItem, so later evaluations reuse it
                                                 // unless ApplicationItem is reset.
                                                 if (this.ApplicationItem == null)
                                                 {
                                                     this.ApplicationItem = RCD.JCD.H.O;
                                                 }

                                                 return this.ApplicationItem;
                                             })));

                        this.handlers.Add(KNU.D(108545), r => this.parts.Add(this.CreateContentPart(r, this)));
                        this.handlers.Add(KNU.D(108508), r => this.parts.Add(this.CreateContentPart(r, this)));
                        this.handlers.Add(KNU.D(108554), r => this.parts.Add(this.CreateStylePart(r, this, false)));
                        this.handlers.Add(KNU.D(108567), r => this.parts.Add(this.CreateStylePart(r, this, true)));
                        this.handlers.Add(KNU.D(108576), r => this.parts.Add(this.CreateObjectPart(r, () => this.DataObject)));
                        this.handlers.Add(KNU.D(108591), r => this.parts.Add(this.CreateObjectPart(r, () => this.DataObject)));
                        this.handlers.Add(KNU.D(108598), r => this.parts.Add(this.CreateLocationPart(r)));
                        this.handlers.Add(KNU.D(108607), r => this.parts.Add(this.CreateUserPart(r)));
                        this.handlers.Add(KNU.D(108618), r => this.parts.Add(this.CreateDevicePart(r)));
                    }
                }

                this.Parse();

                // Set only after Parse returns, inside the lock, so a caller waiting on syncRoot
                // sees the finished parts.
                this.initialized = true;
            }
        }

        /// <summary>
        /// Each match of the KNU.D(108645) pattern whose first group has a handler, or ends with
        /// the KNU.D(2643) value, is queued with its second group and replaced by the marker; other
        /// matches stay as literal text. Splitting yields one more segment than queued
        /// placeholders, so each segment adds its literal and then the next queued part. For text
        /// A, placeholder P and text B: A's literal, P's part, then B's literal with the queue
        /// empty.
        /// </summary>
        private void Parse()
        {
            Queue<string[]> queue = new Queue<string[]>();

            // Marker occurrences already in the template become the KNU.D(108638) value first, so
            // only inserted markers split the text.
            Regex.Replace(
                    this.Template.Contains(KNU.D(108633))
                        ? this.Template.Replace(
                            KNU.D(108633),
                            KNU.D(108638))
                        : this.Template,
                    KNU.D(108645),
                    match =>
                        {
                            // A match without a second group cannot carry key and remainder, so it
                            // stays unchanged.
                            if (match.Groups.Count < 2)
                            {
                                return match.Value;
                            }

                            string key = match.Groups[1].Value;
                            if (this.handlers.ContainsKey(key) == false)
                            {
                                if (key.EndsWith(KNU.D(2643)) == false)
                                {
                                    return match.Value;
                                }
                            }

                            queue.Enqueue(
                                new string[]
                                {
                                    key, match.Groups[2].Value
                                });
                            return KNU.D(108633);
                        })
                .Split(Separators, StringSplitOptions.None)
                .All(
                    segment =>
                        {
                            if (string.IsNullOrEmpty(segment) == false)
                            {
                                this.parts.Add(this.CreateLiteralPart(segment));
                            }

                            if (queue.Count > 0)
                            {
                                string[] pending = queue.Dequeue();
                                // Unhandled keys ending in the KNU.D(2643) value become expression
                                // parts over key and remainder joined again; other keys run their
                                // handler, which appends the part.
                                if (pending[0].EndsWith(KNU.D(2643)) &&
                                    this.handlers.ContainsKey(pending[0]) == false)
                                {
                                    this.parts.Add(this.CreateExpressionPart(pending[0] + pending[1]));
                                }
                                else
                                {
                                    this.handlers[pending[0]].Invoke(pending[1]);
                                }
                            }

                            // Returning true keeps All going over every segment.
                            return true;
                        });

        }

        #endregion

        /// <summary>
        /// A non-null data replaces DataObject; null keeps the previous one. When parsing produced
        /// exactly one non-null part, its R is returned unformatted, which can be a DateTime, null
        /// or another non-string; otherwise the text from YD(object) is returned.
        /// </summary>
        object EJJ.XD(object data)
        {
            this.DataObject = data ?? this.DataObject;
            this.EnsureParsed();
            if (this.parts.Count == 1)
            {
                CID.HMD part;
                if ((part = this.parts[0]) != null)
                {
                    return part.R;
                }
            }

            return this.YD(data);
        }

        /// <summary>
        /// Each non-null part's R goes through LJ.aeo and is appended in order. An
        /// IEnumerable&lt;object&gt; value contributes only its first element, or null when empty;
        /// a string is unaffected because it is an IEnumerable&lt;char&gt;, not an
        /// IEnumerable&lt;object&gt;. Parts are evaluated anew on each call.
        /// </summary>
        public string YD(object data = null)
        {
            this.DataObject = data ?? this.DataObject;
            this.EnsureParsed();
            (this.builder = this.builder ?? new StringBuilder()).Clear();
            this.parts.ForEach(
                part =>
                    {
                        if (part != null)
                        {
                            this.builder.Append(
                                LJ.aeo(part.R is IEnumerable<object> ? (part.R as IEnumerable<object>).FirstOrDefault() : part.R));
                        }
                    });
            return this.builder.ToString();
        }

        /// <summary>
        /// Returns true even for a missing key so that All in YD(params string[]) visits every key.
        /// </summary>
        private bool RemoveHandler(string key)
        {
            if (this.handlers.ContainsKey(key))
            {
                this.handlers.Remove(key);
            }

            return true;
        }

        private void AddLiteral(string text)
        {
            this.parts.Add(this.CreateLiteralPart(text));
        }

        private sealed class ExpressionPart : HMD
        {
            private string                  expressionText;
            private Expression              expression;
            private Func<object>            getData;

            public ExpressionPart(string expressionText, Func<object> getData)
            {
                this.expressionText = expressionText;
                this.getData = getData;
                this.expression = ScriptEngine.ParseExpression(expressionText);
            }

            /// <summary>
            /// The scope is getData's object when it is a Scope, else RCD.MitaDex.VJ.ScriptScope.
            /// The result comes from the EvaluationCompleted event, so only a result reported
            /// before Evaluate returns is seen; otherwise null is returned.
            /// </summary>
            public object R
            {
                get
                {
                    object result = null;
                    Scope scope =
                        this.getData()
                            as Scope
                        ?? RCD.MitaDex.VJ.ScriptScope;

                    EventHandler<ResultEventArgs> onCompleted =
                        (object _, ResultEventArgs args) => { result = args.Result; };
                    
                    this.expression.EvaluationCompleted +=
                        onCompleted;

                    try
                    {
                        this.expression.Evaluate(scope);
                    }
                    catch (ScriptExecuteException exception)
                    {
                        // A script error is logged and the KNU.D(566847) text, formatted with the
                        // expression and the error message, is returned as the value, so it
                        // appears in the rendered output instead of an exception.
                        IU.W(
                            KNU.D(566800),
                            this.expressionText, exception.Message);
                        return string.Format(
                            KNU.D(
                                566847),
                            this.expressionText, exception.Message);
                    }
                    catch (Exception exception2)
                    {
                        // Any other exception is logged with the exception object, and the
                        // KNU.D(566922) text receives only the expression.
                        IU.W(
                            KNU.D(566800),
                            this.expressionText, exception2);
                        return string.Format(
                            KNU.D(
                                566922),
                            this.expressionText);
                    }

                    // Removing the handler after each read keeps repeated reads from stacking
                    // subscriptions.
                    this.expression.EvaluationCompleted -= onCompleted;

                    return result;
                }
            }
        }

        /// <summary>
        /// Source is optional, and default(T) is passed to Selector when it is null, as in the
        /// location, user, device, style and literal parts; Selector must be set. Nothing is
        /// cached, so each read of R calls both again.
        /// </summary>
        private sealed class ValuePart<T> : HMD
        {
            public Func<T>                  Source;
            public Func<T, object>          Selector;

            protected object Evaluate()
            {
                return this.Selector(this.Source != null ? this.Source() : default(T));
            }

            public object R
            {
                get { return this.Evaluate(); }
            }
        }

        private sealed class FieldPart : HMD
        {
            public Func<CMSListContent>         Source;
            public Func<
                    CMSListContent, object>     Selector;

            public FieldPart(OGJ field, Func<CMSListContent> source, Func<
                            CMSListContent, object>  selector)
            {
                // When a field is given and its TR is true, the selector's result is passed
                // through the field's LR; otherwise the selector is used as is.
                this.Selector = field != null && field.TR
                                ? ((CMSListContent item) =>
                                       {
                                           return field.LR(
                                               selector(item));
                                       })
                                : selector;
                this.Source = source;
            }

            public object R
            {
                // Source is called on every read and must be set.
                get { return this.Selector(
                              this.Source()); }
            }
        }

        private sealed class LookupAction
        {
            internal OGJ CurrentDataField
            {
                get;

                set;
            }

            internal XND ExternalCMSList
            {
                get;

                set;
            }

            internal OGJ ExternalDataField
            {
                get;

                set;
            }

            internal OGJ ExternalValueField
            {
                get;

                set;
            }

            internal LookupAction NextAction
            {
                get;

                set;
            }

            /// <summary>
            /// The item's CurrentDataField value is the key sought in ExternalCMSList by
            /// ExternalDataField; the match either feeds NextAction or yields its
            /// ExternalValueField value. An empty key ends the chain with an empty string.
            /// </summary>
            internal string Resolve(CMSListContent item)
            {
                THD.V(
                    KNU.D(566973),
                    item);
                string key = LJ.aeo(XFD.X<CMSListContent>(item, this.CurrentDataField));
                if (string.IsNullOrEmpty(key))
                {
                    return string.Empty;
                }

                // When ExternalCMSList.XD is false, ExternalCMSList.XD() is called before the list
                // is searched.
                if (this.ExternalCMSList.XD == false)
                {
                    this.ExternalCMSList.XD();
                }

                // Comparison uses string.Equals, so case matters; a null field value counts as an
                // empty string, and the first matching entry wins.
                CMSListContent match =
                        this.ExternalCMSList.FirstOrDefault(
                                                entry => (LJ.aeo(XFD.X<CMSListContent>(entry, this.ExternalDataField))
                                                          ?? string.Empty).Equals(key));
                // No match is logged through IU.H and yields an empty string, ending the chain.
                if (match == null)
                {
                    IU.H(
                        KNU.D(567000));

                    return string.Empty;
                }

                if (this.NextAction != null)
                {
                    return this.NextAction.Resolve(match);
                }
                
                return LJ.aeo(XFD.X<CMSListContent>(match, this.ExternalValueField));
            }
        }

        /// <summary>
        /// Contract for one template part; R is computed when read, and CID treats a null part as
        /// contributing nothing.
        /// </summary>
        internal interface HMD
        {
            object R
            {
                get;
            }
        }
    }
}

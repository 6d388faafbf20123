/*
 * Builds a runnable script from XML: the constructor parses the markup, reads the timeoutSeconds
 * attribute and turns each child element into an object through a static, case-insensitive factory
 * keyed by element name. Only results that are ActionElement instances are kept. The factory is
 * filled lazily on the first Create call, and most entries wrap an Application or share-service
 * call in a CallElement. Execute finds the first kept element whose name and type match, ignoring
 * case, and runs it with the current scope. The scope holds null until it is assigned, and Unwire
 * detaches and empties the element list.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Pelvedor;
using Pelvedor.Activities.Media;
using Pelvedor.Controls;
using Pelvedor.Scripting;

namespace Pelvedor
{
    internal sealed class Script
    {
        /// <summary>
        /// Holds only children whose factory result was an ActionElement; anything else is dropped
        /// at construction.
        /// </summary>
        List<ActionElement> elements = new List<ActionElement>();
        int timeoutSeconds = 0;
        Scope executionScope;

        public Script(string xml)
        {
            XElement root = XMLHelper.ParseAndCache(xml);
            // A missing root, or a root without child elements, gives an empty script with a
            // timeout of 0, even if the root carries a timeoutSeconds attribute.
            if (root != null && root.HasElements)
            {
                // A missing attribute falls back to "0", so the timeout defaults to zero seconds.
                this.timeoutSeconds = Converter.ToInt32(root.GetAttributeValue("timeoutSeconds", "0"));
                foreach (XElement element in root.Elements())
                {
                    var item = Create(element);
                    // Create returns null for unknown names, and the is-check is false for null,
                    // so unknown elements are skipped silently here.
                    if (item is ActionElement)
                        elements.Add(item as ActionElement);
                }
            }
            else
                this.timeoutSeconds = 0;
        }

        /// <summary>
        /// Shared by every Script instance; because keys ignore case, &lt;alert&gt; and
        /// &lt;Alert&gt; reach the same creator.
        /// </summary>
        static Dictionary<string, Func<XElement, NKN>> factory = new Dictionary<string, Func<XElement, NKN>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Does nothing when the target's ControllerType is ASL.T, and calls Ready when there is no
        /// target. On a non-tablet, it calls Back instead of Navigate if any item from
        /// WSL.LevelSorted(target, false) has the same ApplicationItemId as UBL.IL. In every other
        /// case it navigates to the target.
        /// </summary>
        private static void Navigate(GPL TargetApplicationItem)
        {
            if (TargetApplicationItem != null && TargetApplicationItem.ControllerType == ASL.T)
            {
                return; 
            }

            Application application = new Application();
            if (TargetApplicationItem == null)
            {
                application.Ready();
            }
            else
            {
                Guid id = UBL.IL.ApplicationItemId;
                if (!UBL.IsTablet)
                {
                    // Equals on the two Guids compares their values, not their references.
                    var hasParentIds = from item in WSL.LevelSorted(TargetApplicationItem, false) where Equals(item.ApplicationItemId, id) select item;
                    if (hasParentIds.Any())
                    {
                        application.Back(TargetApplicationItem);
                        return;
                    }
                }

                application.Navigate(TargetApplicationItem);
            }
        }

        /// <summary>
        /// In each entry, the names array lists the attributes in the same order in which the
        /// handler reads args, for example Email: args[0] recipient, args[1] subject, args[2]
        /// isHTML, args[3] body.
        /// </summary>
        private static void CreateFactory()
        {
            factory.Add("ActionElement", (e) => { return new ActionElement(e); });
            factory.Add("Alert", (e) => { return new AlertElement(e); });
            factory.Add("Back", (e) => { return new BackElement(e); });
            factory.Add("DKN", (e) => { return new DKN(e); });
            factory.Add("WKN", (e) => { return new WKN(e); });
            factory.Add("CKN", (e) => { return new CKN(e); });
            factory.Add("BKN", (e) => { return new BKN(e); });
            factory.Add("VKN", (e) => { return new VKN(e); });

            // This single Application instance is captured by every handler below, so all elements
            // created from this factory share it.
            Application application = new Application();

            factory.Add("Email", (e) =>
            {
                return new CallElement(e, args =>
                {
                    // When the converted value is null, ?? passes an empty string to ParseBool
                    // instead.
                    application.Email(Converter.ToString(args[0]), Converter.ToString(args[1]), TextHelper.ParseBool(Converter.ToString(args[2]) ?? string.Empty), Converter.ToString(args[3]));
                }, ValidAttributes.GetArray(ValidAttributes.EmailRecipient, ValidAttributes.EmailSubject, ValidAttributes.EmailIsHTML, ValidAttributes.EmailBody));
            });

            factory.Add("NavigateMenu", new Func<XElement, NKN>(e =>
            {
                return new CallElement(e, args =>
                {
                    // The as cast yields null when the argument is not a GPL, which makes Navigate
                    // call Ready.
                    Navigate(args[0] as GPL);
                }, new string[] { ValidAttributes.NavigateMenuItem });
            }));

            factory.Add("Call", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.Call(Converter.ToString(args[0]));
            }, new string[] { "PhoneNumber" })));

            factory.Add("AddContact", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.AddContact(Converter.ToString(args[0]), Converter.ToString(args[1]), Converter.ToString(args[2]), Converter.ToString(args[3]));
            }, new string[] { "FirstName", "LastName", "Address", "Phone" })));

            factory.Add("AddEvent", (e) =>
            {
                return new CallElement(e, args =>
                {
                    application.AddEvent(Converter.ToString(args[0]), Converter.ToString(args[1]), Converter.ToString(args[2]), Converter.ToString(args[3]), Converter.ToString(args[4]));
                }, new string[] { "Title", "Location", "Date", "Time", "Note" });
            });

            factory.Add("FacebookShare", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                // Only the URL is forwarded; the other two parameters are always passed as null.
                application.FacebookShare(Converter.ToString(args[0]), null, null);
            }, new string[] { ValidAttributes.Url })));

            factory.Add("FindRoute", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.FindRoute(Converter.ToString(args[0]), Converter.ToString(args[1]));
            }, new string[] { ValidAttributes.FromAddress, ValidAttributes.ToAddress })));

            factory.Add("OpenWebSite", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.OpenWebSite(Converter.ToString(args[0]), Converter.ToString(args[1]), Converter.ToBool(args[2]));
            }, new string[] { ValidAttributes.WebSiteTitle, ValidAttributes.WebSiteUrl, ValidAttributes.WebSiteFullScreen })));

            factory.Add("Tweet", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.Tweet(Converter.ToString(args[0]));
            }, new string[] { ValidAttributes.Text })));

            factory.Add("Share", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                // Share goes through the share service rather than through the captured
                // Application instance.
                AppData.Services.IShareService.Share(Converter.ToString(args[0]), Converter.ToString(args[1]), Converter.ToString(args[2]));
            }, new string[] { ValidAttributes.SubjectTag, ValidAttributes.TextTag, ValidAttributes.UrlTag })));

            factory.Add("Flush", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.Flush(Converter.ToString(args[0]));
            }, new string[] { ValidAttributes.Key })));

            factory.Add("PlayMusic", new Func<XElement, NKN>(e => new CallElement(e, args =>
            {
                application.PlayMusic(Converter.ToString(args[0]), Converter.ToString(args[1]), Converter.ToString(args[2]), Converter.ToString(args[3]), Converter.ToString(args[4]));
            }, new string[] { ValidAttributes.Style, ValidAttributes.Title, ValidAttributes.Description, ValidAttributes.Artist, ValidAttributes.Cover })));

            // Uses CMSCallElement with nine names. args[0] and args[8] are cast to LJL and
            // CMSListContent and become null on a type mismatch, while args[1] to args[7] are
            // converted to strings.
            factory.Add("PlayAlbum", new Func<XElement, NKN>(e => new CMSCallElement(e, args =>
                {
                    application.PlayAlbum(args[0] as LJL, Converter.ToString(args[1]), Converter.ToString(args[2]), Converter.ToString(args[3]), Converter.ToString(args[4]), Converter.ToString(args[5]), Converter.ToString(args[6]), Converter.ToString(args[7]), args[8] as CMSListContent);
                }
                , new string[] { ValidAttributes.Type, ValidAttributes.Value
                , ValidAttributes.Author, ValidAttributes.PublishDate, ValidAttributes.AlbumTitle, ValidAttributes.AlbumDescription, ValidAttributes.AlbumStyle, ValidAttributes.AlbumCover, "Content" })));
        }

        /// <summary>
        /// Returns a new element for a known tag name and null for a null element or an unknown
        /// name; unknown names are also traced.
        /// </summary>
        public static NKN Create(XElement xml)
        {
            // Dictionary.Add throws on a duplicate key, so this empty-check is what keeps
            // CreateFactory to a single fill.
            if (factory.Count == 0)
                CreateFactory();

            if (xml == null || xml.Name == null)
                return null;

            Func<XElement, NKN> creator;
            // The lookup uses LocalName, so any XML namespace on the element is ignored.
            if (factory.TryGetValue(xml.Name.LocalName, out creator))
                return creator(xml);

            Trace("unknown element: {0}", xml.Name.LocalName);
            return null;
        }

        /// <summary>
        /// This overload bypasses the factory and always wraps the raw string in a QKN.
        /// </summary>
        public static NKN Create(string xml)
        {
            return new QKN(xml);
        }

        public static void Trace(string text, params object[] args)
        {
            YK.U(text, args);
        }

        /// <summary>
        /// Log and Trace forward their arguments identically.
        /// </summary>
        public static void Log(string text, params object[] args)
        {
            YK.U(text, args);
        }

        /// <summary>
        /// Execute passes this value to the element as is, so it stays null unless a caller assigns
        /// it first.
        /// </summary>
        public Scope scope
        {
            get { return this.executionScope; }
            set { this.executionScope = value; }
        }

        public int TimeoutSeconds
        {
            get { return this.timeoutSeconds; }
        }

        /// <summary>
        /// After the list is cleared, Has returns false and Execute does nothing for any name until
        /// a new Script is built.
        /// </summary>
        public void Unwire()
        {
            foreach (ActionElement element in this.elements)
                element.DoUnwireEvents();
            this.elements.Clear();
        }

        /// <summary>
        /// True only if a single element matches both name and type, each compared ignoring case.
        /// </summary>
        public bool Has(string name, string type)
        {
            return this.elements != null && (this.elements.Any(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase) && string.Equals(e.Type, type, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// With duplicate name/type pairs only the first element in document order runs, and no
        /// match is a silent no-op. An exception from the lookup or the element is caught and
        /// logged with its message, not rethrown.
        /// </summary>
        public void Execute(string name, string type, Action<object> progressCallback = null)
        {
            try
            {
                var element = this.elements.FirstOrDefault(e => string.Equals(name, e.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(type, e.Type, StringComparison.OrdinalIgnoreCase));
                if (element != null)
                    element.Execute(scope, progressCallback);
            }
            catch (Exception x)
            {
                // The name, the type and the exception message are written through Log.
                Log("could not execute element name:{0}, type:{1}, error:{2}", GSL.Q(name, "null"), GSL.Q(type, "(null)"), x.Message);
            }
        }
    }
}

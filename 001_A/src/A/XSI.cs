/*
 * Builds diagnostic text for three kinds of input: a content item and the CMS lists related to it,
 * the current call stack, and trees or parent chains of application items. All literal text and
 * format patterns come from WEB.U lookups by number. The three stack-trace methods build a
 * StackTrace that leaves out their own frame, can walk past constructor frames, and share TypeName
 * and the parameter formatters to name types. The same walk can return one caller signature, a
 * multi-line trace string, or an array of Java stack elements. The item formatters recurse over
 * Children or walk up through Parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

namespace A
{
    static class XSI
    {
        /// <summary>
        /// Throws through Guard when content is null. It then resolves the CMS data service from
        /// the default locator and looks up the list by content.CMSListId. If no list is found, the
        /// report holds only the opening text and one message, and it is passed to ZWI.NU.
        /// Otherwise one line is written for each related and each external related list, and the
        /// report ends with the same text it opened with.
        /// </summary>
        internal static void Z(this Pelvedor.CMSListContent content)
        {
            Pelvedor.Guard.NotNull(WEB.U(122887), content);
            // The report starts with an empty line, so its first text line begins on a fresh line.
            StringBuilder outSB = new StringBuilder(); outSB.AppendLine("");
            outSB.AppendLine(WEB.U(492899));
            var service = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.ICMSDataService>();
            var cmsList = service.GetCMSListById(content.CMSListId);
            if (null == cmsList)
            {
                outSB.AppendLine(WEB.U(492988));
                ZWI.NU(outSB.ToString(), new object[0]);
                return;
            }
            outSB.AppendLine(string.Format(WEB.U(493069), content.Id, cmsList.Name));

            foreach (var item in cmsList.RelatedCmsLists)
            {
                outSB.AppendLine(item.ToString());
                // The item line is written even when NAI.T returns null. Only the extra line with
                // the id and list name depends on a non-null result.
                var cl = NAI.T(content, item, null);
                if (null != cl)
                {
                    outSB.AppendLine(string.Format(WEB.U(493124), cl.Id, service.GetCMSListById(cl.CMSListId).Name));
                }
            }

            foreach (var item in cmsList.ExternalRelatedCmsLists)
            {
                outSB.AppendLine(item.ToString());
                var cl = NAI.T(content, item, null);
                if (null != cl)
                {
                    outSB.AppendLine(string.Format(WEB.U(493203), cl.Id, service.GetCMSListById(cl.CMSListId).Name));
                }
            }

            outSB.AppendLine(WEB.U(492899));
            ZWI.NU(outSB.ToString(), new object[0]);
        }

        /// <summary>
        /// Uses skip + 1 so this method's own frame is left out; with skip 0, the frame described
        /// is the direct caller. The result is one line: the method name with its parameters, plus
        /// the file and line when fileNames is true.
        /// </summary>
        public static string Z(int skip = 0, Type whileCtor = null, bool fileNames = false)
        {
            var stack = new StackTrace(skip + 1, true);

            if (null == stack) return string.Empty;

            var frames = stack.GetFrames();

            int index = 0;
            // Moves past constructor frames. The walk stops at the first frame that is not a
            // constructor, or just after the first constructor whose declaring type has the same
            // GUID as whileCtor. Example: frames [Derived ctor, Base ctor, Factory.Create] with
            // whileCtor Base give index 2, which is Create. With whileCtor Derived they give index
            // 1.
            if (null != whileCtor)
                for (; index < frames.Length; index++)
                {
                    var method = frames[index].GetMethod();

                    if (!method.IsConstructor) break;
                    if (object.Equals(method.DeclaringType.GUID, whileCtor.GUID))
                    {
                        index++;
                        break;
                    }
                }

            var declaringFrame = frames[index].GetMethod();
            var fileInfo = string.Empty;
            if (fileNames)
            {
                fileInfo = frames[index].GetFileName() ?? string.Empty;
                // Keeps only the text after the last of the separator characters, so a full path
                // becomes a bare file name. A separator at position 0 gives lindex 0, which is not
                // greater than 0, so the name is left as it is.
                var lindex = fileInfo.LastIndexOfAny(WEB.U(493300).ToCharArray());
                if (lindex > 0) { fileInfo = fileInfo.Substring(lindex + 1); }
                fileInfo = string.Format(WEB.U(493305), fileInfo, frames[index].GetFileLineNumber());
            }

            // ShortParameterName uses the plain Type.Name of each parameter type, so generic
            // arguments are not spelled out here, unlike in the full trace. fileInfo stays empty
            // when fileNames is false.
            return string.Format(fileNames ? WEB.U(493324) : WEB.U(236189),
                declaringFrame.Name,
                string.Join(WEB.U(97582), System.Array.ConvertAll(declaringFrame.GetParameters(), p => ShortParameterName(p))), fileInfo);
        }

        /// <summary>
        /// Names generic types recursively and drops the backtick arity suffix. For example, List`1
        /// of Dictionary`2 becomes "List" formatted with "Dictionary" and its own two named
        /// arguments. An array adds a suffix to its element type's name, and null gives fixed text.
        /// </summary>
        private static string TypeName(Type type)
        {
            if (null == type) return WEB.U(86462);

            if (type.IsGenericType || type.ContainsGenericParameters)
            {
                var arguments = type.GetGenericArguments();
                var name = type.Name;
                var cindex = name.IndexOf('`');
                if (cindex >= 0) { name = name.Substring(0, cindex); }
                return string.Format(WEB.U(493351), name, string.Join(WEB.U(133534), arguments.Select(t => TypeName(t))));
            }
            else if (type.IsArray)
            {
                return TypeName(type.GetElementType()) + WEB.U(493368);
            }

            return type.Name;
        }
#pragma warning disable CS1591

        /// <summary>
        /// Returns a multi-line trace. It starts with an optional exception header that shows the
        /// exception's stack trace, or fallback text when that trace is null or empty. Then it
        /// writes one line for each frame, walking frames from index 0 to the end. Any exception
        /// raised while building is caught and added as a line, so the caller gets the text built
        /// so far instead of an exception.
        /// </summary>
        public static string Z(int skip = 0, Type whileCtor = null, bool fileNames = false, Exception exception = null)
        {
            var outSB = new StringBuilder();
            try
            {
                var frames = new StackTrace(skip + 1, true).GetFrames();

                if (null != exception)
                {
                    EnumerableExtensions.AppendFormatLine(outSB, WEB.U(493373), new object[] { exception.GetType().Name, Pelvedor.BasicExtensions.OrWhenNullOrEmpty(exception.StackTrace, WEB.U(493420)) });
                }

                int index = 0;
                if (null != whileCtor)
                    for (; index < frames.Length; index++)
                    {
                        var method = frames[index].GetMethod();

                        if (!method.IsConstructor) break;
                        if (object.Equals(method.DeclaringType.GUID, whileCtor.GUID))
                        {
                            index++;
                            break;
                        }
                    }

                MethodBase declaringFrame = null;
                var fileInfo = string.Empty;
                for (int i = 0; i < frames.Length; i++)
                {
                    declaringFrame = frames[i].GetMethod();

                    fileInfo = string.Empty;
                    if (fileNames)
                    {
                        fileInfo = frames[i].GetFileName();
                        if (null != fileInfo)
                        {
                            var lindex = fileInfo.LastIndexOfAny(WEB.U(493300).ToCharArray());
                            if (lindex > 0) { fileInfo = fileInfo.Substring(lindex + 1); }
                            fileInfo = string.Format(WEB.U(493305), fileInfo, frames[i].GetFileLineNumber());
                        }
                        else
                        {
                            // GetFileName returns null when no debug symbols are available. Such
                            // frames get fixed text instead of a file and line.
                            fileInfo = WEB.U(493447);
                        }
                    }

                    var extentions = string.Empty;
                    var mif = declaringFrame as MethodInfo;
                    if (null != (mif))
                    {
                        // Only MethodInfo frames get this prefix. Constructors are
                        // ConstructorInfo, so they show no modifiers or return type. The order is
                        // public, private, static, then the return type name.
                        extentions = (mif.IsPublic ? WEB.U(493460) : string.Empty) + (mif.IsPrivate ? WEB.U(493475) : string.Empty) + (mif.IsStatic ? WEB.U(493492) : string.Empty) + TypeName(mif.ReturnType);
                    }

                    // Parameters are sorted by Position, so they are listed in declaration order.
                    var oPars = declaringFrame.GetParameters().OrderBy(p => p.Position);
                    // When the method name matches WEB.U(493595), ignoring case, the declaring
                    // type's name is shown in its place. Generic methods get their type arguments
                    // formatted after the name.
                    EnumerableExtensions.AppendFormatLine(outSB, fileNames ? WEB.U(493546) : WEB.U(493507), new object[] {
                        fileInfo, extentions,
                        TypeName(declaringFrame.DeclaringType),
                        declaringFrame.Name.Equals(WEB.U(493595), System.StringComparison.OrdinalIgnoreCase) ? TypeName(declaringFrame.DeclaringType) : declaringFrame.Name,
                        declaringFrame.IsGenericMethod ? string.Format(WEB.U(493606), string.Join(WEB.U(133534), declaringFrame.GetGenericArguments().Select(t => TypeName(t)))) : string.Empty,
                        string.Join(WEB.U(97582), oPars.Select(o => FullParameterName(o)).ToArray())
                        });
                }
            }
            catch (Exception exc)
            {
                EnumerableExtensions.AppendFormatLine(outSB, WEB.U(493617), new object[] { exc.ToString() });
            }

            return outSB.ToString();
        }

        /// <summary>
        /// Walks frames the same way as the trace string above, but creates a
        /// Java.Lang.StackTraceElement for each frame. Each element takes the declaring type name
        /// as its class, the formatted signature as its method, the bare file name, and the line
        /// number. If a step fails, the message goes to ZWI.UU and the elements collected so far
        /// are returned.
        /// </summary>
        public static Java.Lang.StackTraceElement[] ata(int skip = 0, Type whileCtor = null, bool fileNames = false, Exception exception = null)
        {
            var rtList = new List<Java.Lang.StackTraceElement>();
            try
            {
                var frames = new StackTrace(skip + 1, true).GetFrames();

                int index = 0;
                if (null != whileCtor)
                    for (; index < frames.Length; index++)
                    {
                        var method = frames[index].GetMethod();

                        if (!method.IsConstructor) break;
                        if (object.Equals(method.DeclaringType.GUID, whileCtor.GUID))
                        {
                            index++;
                            break;
                        }
                    }

                MethodBase declaringFrame = null;
                var fileInfo = string.Empty;
                for (int i = 0; i < frames.Length; i++)
                {
                    declaringFrame = frames[i].GetMethod();
                    fileInfo = string.Empty;
                    if (fileNames)
                    {
                        fileInfo = frames[i].GetFileName();
                        if (null != fileInfo)
                        {
                            var lindex = fileInfo.LastIndexOfAny(WEB.U(493300).ToCharArray());
                            if (lindex > 0) { fileInfo = fileInfo.Substring(lindex + 1); }
                        }
                        else
                        {
                            fileInfo = WEB.U(493447);
                        }
                    }

                    var oPars = declaringFrame.GetParameters().OrderBy(p => p.Position);

                    var funcLine = string.Format(WEB.U(493678),
                        declaringFrame.Name.Equals(WEB.U(493595), System.StringComparison.OrdinalIgnoreCase) ? TypeName(declaringFrame.DeclaringType) : declaringFrame.Name,
                        declaringFrame.IsGenericMethod ? string.Format(WEB.U(493606), string.Join(WEB.U(133534), declaringFrame.GetGenericArguments().Select(t => TypeName(t)))) : string.Empty,
                        string.Join(WEB.U(97582), oPars.Select(o => FullParameterName(o)).ToArray()));


                    rtList.Add(new Java.Lang.StackTraceElement(TypeName(declaringFrame.DeclaringType), funcLine, fileInfo, frames[i].GetFileLineNumber()));
                }
            }
            catch (Exception exc)
            {
                ZWI.UU(WEB.U(493701), new object[] { exc.ToString() });
            }
#pragma warning restore CS1591
            return rtList.ToArray();
        }

        /// <summary>
        /// Builds a one-line label from the caption. The controller type name is added only when it
        /// is set, the client-only marker only when IsClientOnly is true, and IdDbg only when
        /// withId is true.
        /// </summary>
        public static string Z(this Pelvedor.ApplicationItem xni, bool withId = false)
            => string.Format(WEB.U(493782), xni.Caption, xni.ControllerType != null ? WEB.U(484939) + xni.ControllerType.Name + WEB.U(233551) : string.Empty, xni.IsClientOnly ? WEB.U(96064) : string.Empty, withId ? WEB.U(484939) + xni.IdDbg + WEB.U(233551) : string.Empty);

        /// <summary>
        /// The item's own label never includes the id, because false selects this bool overload.
        /// The children's labels use withId and are joined after it.
        /// </summary>
        public static string Y(this Pelvedor.ApplicationItem xni, bool withId = false)
            => string.Format(WEB.U(493807), Z(xni, false), string.Join(WEB.U(97582), xni.Children.Select(child => Z(child, withId))));

        /// <summary>
        /// Returns fixed text for null. Otherwise it builds the path from the root down to this
        /// item: each ancestor found through Parent is inserted at the front. Example: Page under
        /// Menu under Root gives Root, Menu, Page, joined in that order. The result is also passed
        /// to ZWI.NU.
        /// </summary>
        public static string T(this Pelvedor.ApplicationItem xni, bool withId = false)
        {
            if (xni == null) return WEB.U(147151);
            var frs = withId ? WEB.U(493861) : WEB.U(493828);
            var list = new List<string>() { string.Format(frs, xni.Caption, (xni.ControllerType != null ? xni.ControllerType.Name : WEB.U(493906)), xni.Id) };
            var parent = xni.Parent;
            while (parent != null)
            {
                list.Insert(0, string.Format(frs, parent.Caption, (parent.ControllerType != null ? parent.ControllerType.Name : WEB.U(493906)), parent.Id));
                parent = parent.Parent;
            }
            var tslist = string.Join(WEB.U(163444), list);
            ZWI.NU(tslist, new object[0]);
            return tslist;
        }

        /// <summary>
        /// Dumps the tree recursively, with each line indented by level tabs. A root with a child
        /// and a grandchild gives lines indented by 0, 1 and 2 tabs. A null Children collection
        /// ends the recursion for that branch.
        /// </summary>
        public static string Z(this Pelvedor.ApplicationItem xni, int level = 0)
        {
            var frs = WEB.U(493951);
            var rs = string.Format(frs, string.Empty.PadLeft(level, '\t'), xni.Order, xni.Caption, xni.ServerId, xni.VariableName);

            if (xni.Children != null)
                foreach (var item in xni.Children)
                {
                    rs += WEB.U(96067) + Z(item, level + 1);
                }

            return rs;
        }

        #region SUB

        /// <summary>
        /// Param name type
        /// </summary>
        /// <param name="pI"></param>
        /// <returns></returns>
        private static string ShortParameterName(ParameterInfo pI) => (pI.IsOut ? WEB.U(494002) : string.Empty) + pI.ParameterType.Name + WEB.U(140559) + pI.Name;

        /// <summary>
        /// Param name type
        /// </summary>
        /// <param name="pI"></param>
        /// <returns></returns>
        private static string FullParameterName(ParameterInfo pI) => (pI.IsOut ? WEB.U(494002) : string.Empty) + TypeName(pI.ParameterType) + WEB.U(140559) + Pelvedor.BasicExtensions.OrWhenNullOrEmpty(pI.Name, WEB.U(236111));

        #endregion
    }
}

/*
 * Builds diagnostic text for the log from three sources: how one CMS list item resolves its list
 * relations, the current call stack, and ApplicationItem trees. The call stack comes in short,
 * verbose and Java StackTraceElement forms; ApplicationItem trees get readable names, ancestor
 * paths and subtree dumps. Each stack helper captures a StackTrace with file information and drops
 * its own frame by adding one to frames_to_skip. The verbose forms render types through TypeName
 * so generics and arrays read as in C# source. ShowDebugInfo depends on the ICMSDataService from
 * ServiceLocator.Default and on DataManager.EvaluateRelation to find related items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Pelvedor.IoC;

namespace Pelvedor
{
    /// <summary>
    /// Debug utils.
    /// </summary>
    internal static class DebugUtil
    {
        /// <summary>
        /// Collects every line in one StringBuilder and logs it with a single Log.Debug call, so
        /// the block stays together between its dashed rules. An item whose list cannot be found is
        /// reported as an orphan, and nothing else is printed.
        /// </summary>
        internal static void ShowDebugInfo(this CMSListContent instance)
        {
            Arg.NotNull("instance", instance);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("");
            sb.AppendLine("--------------------------------------------");

            // The service is resolved on every call instead of being held, so whatever is
            // registered in ServiceLocator.Default at that moment is used.
            var service = ServiceLocator.Default.Resolve<Services.ICMSDataService>();

            var list = service.GetCMSListById(instance.CMSListId);
            if (list == null)
            {
                sb.AppendLine("CMS List is missing item is an orphan...");
                Log.Debug(sb.ToString());
                return;
            }

            sb.AppendLine(string.Format("Item '{0}' belongs to '{1}'", instance.Id, list.Name));
            // For each related list, the relation itself is printed first. Then comes the item it
            // resolves to for this instance, if there is one, with the name of the list that item
            // belongs to.
            foreach (var relation in list.RelatedCmsLists)
            {
                sb.AppendLine(relation.ToString());

                var item = DataManager.EvaluateRelation(instance, relation);

                if (item != null)
                {
                    sb.AppendLine(string.Format("Related item found: '{0}' in list '{1}'", item.Id, service.GetCMSListById(item.CMSListId).Name));
                }
            }

            // handle external relations
            foreach (var relation in list.ExternalRelatedCmsLists)
            {
                // External relations go through the same EvaluateRelation call and are reported
                // with their own prefix.
                sb.AppendLine(relation.ToString());

                var parentItem = DataManager.EvaluateRelation(instance, relation);

                var item = DataManager.EvaluateRelation(instance, relation);

                if (item != null)
                {
                    sb.AppendLine(string.Format("External related item found: '{0}' in list '{1}'", item.Id, service.GetCMSListById(item.CMSListId).Name));
                }
            }

            sb.AppendLine("--------------------------------------------");

            Log.Debug(sb.ToString());
        }
        /// <summary>
        /// Gets the call stack (traditional call stack - need to ignore the originating caller of this function)
        /// </summary>
        /// <returns>The call stack.</returns>
        /// <param name="frames_to_skip">Frames_to_skip (def:0).</param>
        /// <param name="max_frames">Max frames (def:3).</param>
        /// <param name="withFile">If set to <c>true</c> with file.</param>
        public static IEnumerable<string> CallStack(int frames_to_skip = 0, int max_frames = 3, bool withFile = false)
        {
            // i runs from frames_to_skip up to frames_to_skip + max_frames - 1, for example 0, 1
            // and 2 with the defaults, and each step calls CallingMethod(i + 1). The method is an
            // iterator, so the frames are read while the sequence is enumerated, not when
            // CallStack is called.
            for (int i = frames_to_skip; i < frames_to_skip + max_frames; i++)
            {
                var  method_name = CallingMethod(i + 1, null, withFile);

                // CallingMethod returns an empty string once the index passes the last frame,
                // which ends the sequence early.
                if (string.IsNullOrEmpty(method_name))
                    break;

                yield return method_name;
            }
        }
        /// <summary>
        /// Gets the name of the calling method.
        /// </summary>
        /// <returns>The calling method name.</returns>
        /// <param name="frames_to_skip">Frames to skip.</param>
        /// <param name="type">Type.</param>
        /// <param name="withFile">If set to <c>true</c> with file.</param>
        public static string CallingMethod(int frames_to_skip = 0, Type type = null, bool withFile = false)
        {
            // Skipping frames_to_skip + 1 drops this method's own frame. The true argument
            // requests file names and line numbers, which exist only where debug symbols are
            // available.
            var trace = new StackTrace(frames_to_skip + 1, true);

            if (trace == null)
                return string.Empty;

            var frames = trace.GetFrames();
            var frame_number = 0;

            // When a type is given, the search walks up through constructor frames. It stops at
            // the first frame that is not a constructor. On a constructor whose declaring type has
            // the same GUID as type, it moves one frame further, so the result is the code that
            // constructed that type.
            if (type != null)
            {
                for (frame_number = 0; frame_number < frames.Length; frame_number++)
                {
                    var m = frames[frame_number].GetMethod();
                    if (!m.IsConstructor)
                        break;

                    if (m.DeclaringType.GUID == type.GUID)
                    {
                        frame_number += 1;
                        break;
                    }
                }   
            }

            // An index past the last frame gives an empty string, which is the signal CallStack
            // uses to stop.
            if (frame_number >= frames.Length)
                return string.Empty;

            var frame_method = frames[frame_number].GetMethod();

            var frame_file = string.Empty;
            if (withFile)
            {
                frame_file = frames[frame_number].GetFileName() ?? string.Empty;
                // Only the part after the last slash or backslash is kept; a separator at position
                // zero stays because of the pos > 0 test. Without symbols the file name is null
                // and the line number 0, so the suffix becomes just ":0".
                var pos = frame_file.LastIndexOfAny("/\\".ToCharArray());

                if (pos > 0)
                    frame_file = frame_file.Substring(pos + 1);

                frame_file = string.Format("{0}:{1:D}", frame_file, frames[frame_number].GetFileLineNumber());
            }

            // Produces text such as "Load(String path, out Int32& count)[Loader.cs:42]". Out
            // parameters carry reflection's by-reference type name ending in &, and ref parameters
            // that are not out get no prefix.
            return string.Format(withFile ? "{0}({1})[{2}]" : "{0}({1})",
                    frame_method.Name,
                    string.Join(", ", Array.ConvertAll(frame_method.GetParameters(),
                        pi => (pi.IsOut ? "out " : string.Empty) + pi.ParameterType.Name + " " + pi.Name)),
                    frame_file);
        }

        /// <summary>
        /// Gets the verbose version of a call stacks (a debug print out of currently active call stack)
        /// </summary>
        /// <returns>The stack trace.</returns>
        /// <param name="frames_to_skip">Frames_to_skip.</param>
        /// <param name="type">Type.</param>
        /// <param name="withFile">If set to <c>true</c> with file.</param>
        /// <param name="exception">Exception.</param>
        public static string StackTraceVerbose(int frames_to_skip = 0, Type type = null, bool withFile = false, Exception exception = null)
        {
            var sb = new StringBuilder();

            // Any exception while reading frames is caught and appended as a line, so the caller
            // always gets a string with whatever was gathered before the failure.
            try
            {
                var trace = new StackTrace(frames_to_skip + 1, true);
                var frames = trace.GetFrames();

                // When an exception is passed, its type name and its own stack text come first,
                // with a placeholder when that text is null or empty.
                if (exception != null)
                    sb.AppendLine("Thrown: {0}, stack: {1}", exception.GetType().Name, exception.StackTrace.OrWhenNullOrEmpty("No stacktrace"));

                var frame_number = 0;

                if (type != null)
                {
                    for (frame_number = 0; frame_number < frames.Length; frame_number++)
                    {
                        var m = frames[frame_number].GetMethod();
                        if (!m.IsConstructor)
                            break;

                        if (m.DeclaringType.GUID == type.GUID)
                        {
                            frame_number += 1;
                            break;
                        }
                    }
                }

                MethodBase frame_method = null;
                var frame_file = string.Empty;

                // Every captured frame is printed, one line each, starting at index zero.
                for (frame_number = 0; frame_number < frames.Length; frame_number++)
                {
                    frame_method = frames[frame_number].GetMethod();


                    frame_file = string.Empty;
                    if (withFile)
                    {
                        frame_file = frames[frame_number].GetFileName();
                        if (frame_file != null)
                        {
                            var pos = frame_file.LastIndexOfAny("/\\".ToCharArray());
                            if (pos > 0)
                                frame_file = frame_file.Substring(pos + 1);

                            frame_file = string.Format("{0}:{1:D}", frame_file, frames[frame_number].GetFileLineNumber());
                        }
                        else
                        {
                            // A frame with no file name, such as one without symbols or from
                            // native code, is labelled Native instead of file and line.
                            frame_file = "Native";
                        }
                    }

                    // Constructors arrive as ConstructorInfo, not MethodInfo, so they get no
                    // modifiers or return type. For other methods only public, private and static
                    // are spelled out, so internal or protected members show just the return type.
                    var methodInfo = frame_method as MethodInfo;
                    var methodName = string.Empty;

                    if (null != methodInfo)
                    {
                        methodName = (methodInfo.IsPublic ? "public " : string.Empty)
                            + (methodInfo.IsPrivate ? "private " : string.Empty)
                            + (methodInfo.IsStatic ? "static " : string.Empty)
                            + TypeName(methodInfo.ReturnType);
                    }

                    var parameters = frame_method.GetParameters().OrderBy(p => p.Position);

                    // Each line reads modifiers, return type, declaring type, a dot, the method
                    // name, generic arguments and parameters, for example "public static String
                    // DebugUtil.CallingMethod(Int32 frames_to_skip, Type type, Boolean withFile)".
                    // Constructors show the type name in place of .ctor, and unnamed parameters
                    // show a question mark.
                    sb.AppendLine(withFile ? "{1} {2}.{3}{4}({5})[{0}]" : "{1} {2}.{3}{4}({5})",
                            frame_file,
                            methodName,
                            TypeName(frame_method.DeclaringType),
                            frame_method.Name.Equals(".ctor", StringComparison.OrdinalIgnoreCase) ? TypeName(frame_method.DeclaringType) : frame_method.Name,
                            frame_method.IsGenericMethod ? string.Format("<{0}>", string.Join(",", frame_method.GetGenericArguments().Select(arg => TypeName(arg)))) : string.Empty,
                            string.Join(", ", parameters.Select(pi =>
                                (pi.IsOut ? "out " : string.Empty)
                                + TypeName(pi.ParameterType)
                                + " " + pi.Name.OrWhenNullOrEmpty("?"))));
                }
            }
            catch (Exception e)
            {
                sb.AppendLine("StackTraceVerbose errored: {0}", e.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Follows StackTraceVerbose but yields one Java.Lang.StackTraceElement per frame. The
        /// class is the declaring type name; the method is the name, generic arguments and
        /// parameter list. The file is the bare file name or Native, and the line number is passed
        /// separately, so the file text carries no line suffix. Failures are logged at trace level,
        /// and the elements built so far are returned.
        /// </summary>
        public static Java.Lang.StackTraceElement[] StackTraceVerboseAsJava(int frames_to_skip = 0, Type type = null, bool withFile = false, Exception exception = null)
        {
            List<Java.Lang.StackTraceElement> items = new List<Java.Lang.StackTraceElement>();

            try
            {
                var trace = new StackTrace(frames_to_skip + 1, true);
                var frames = trace.GetFrames();

                var frame_number = 0;

                if (type != null)
                {
                    for (frame_number = 0; frame_number < frames.Length; frame_number++)
                    {
                        var m = frames[frame_number].GetMethod();
                        if (!m.IsConstructor)
                            break;

                        if (m.DeclaringType.GUID == type.GUID)
                        {
                            frame_number += 1;
                            break;
                        }
                    }
                }

                MethodBase frame_method = null;
                var frame_file = string.Empty;

                for (frame_number = 0; frame_number < frames.Length; frame_number++)
                {
                    frame_method = frames[frame_number].GetMethod();

                    frame_file = string.Empty;
                    if (withFile)
                    {
                        frame_file = frames[frame_number].GetFileName();
                        if (frame_file != null)
                        {
                            var pos = frame_file.LastIndexOfAny("/\\".ToCharArray());
                            if (pos > 0)
                                frame_file = frame_file.Substring(pos + 1);
                        }
                        else
                        {
                            frame_file = "Native";
                        }
                    }

                    var parameters = frame_method.GetParameters().OrderBy(p => p.Position);

                    var java_method = string.Format("{0}{1}({2})",
                            frame_method.Name.Equals(".ctor", StringComparison.OrdinalIgnoreCase) ? TypeName(frame_method.DeclaringType) : frame_method.Name,
                            frame_method.IsGenericMethod ? string.Format("<{0}>", string.Join(",", frame_method.GetGenericArguments().Select(arg => TypeName(arg)))) : string.Empty,
                            string.Join(", ", parameters.Select(pi =>
                                (pi.IsOut ? "out " : string.Empty)
                                + TypeName(pi.ParameterType)
                                + " " + pi.Name.OrWhenNullOrEmpty("?"))));

                    items.Add(new Java.Lang.StackTraceElement(TypeName(frame_method.DeclaringType), java_method, frame_file, frames[frame_number].GetFileLineNumber()));
                }
            }
            catch (Exception e)
            {
                Log.Trace("Error while creating javastacktrace: {0}", e.ToString());
            }

            return items.ToArray();
        }
        private static string TypeName(Type t)
        {
            // Returns the word null, so callers can pass DeclaringType and similar values without
            // checking them first.
            if (null == t)
            {
                return "null";
            }

            // The arity suffix after the backtick is cut off and the generic arguments are
            // rendered recursively, so a Dictionary of String to a List of Int32 becomes
            // "Dictionary<String,List<Int32>>".
            if (t.IsGenericType || t.ContainsGenericParameters)
            {
                var ga = t.GetGenericArguments();
                var name = t.Name;
                var gi = name.IndexOf('`');
                if (gi >= 0) name = name.Substring(0, gi);
                return string.Format("{0}<{1}>", name, string.Join(",", ga.Select(arg => TypeName(arg))));
            }

            // Arrays recurse on their element type, so a jagged array of Int32 gives "Int32[][]".
            if (t.IsArray)
            {
                return TypeName(t.GetElementType()) + "[]";
            }

            return t.Name;
        }
        #region ApplicationItem extensions
        /// <summary>
        /// Prints some debug information about the provided ApplicationItem.
        /// </summary>
        /// <returns>The ApplicationItem description.</returns>
        /// <param name="self">Self.</param>
        /// <param name="includeIds">If set to <c>true</c> include ids.</param>
        public static string DebugName(this ApplicationItem self, bool includeIds = false)
        {
            // The format orders the pieces as follows: a star for client-only items, then [IdDbg]
            // when includeIds is set, then the caption, then the controller type name in brackets,
            // for example "*Home[HomeController]".
            return string.Format("{2}{3}{0}{1}", self.Caption, self.ControllerType != null ? "[" + self.ControllerType.Name + "]" : string.Empty, self.IsClientOnly ? "*" : string.Empty, includeIds ? "[" + self.IdDbg + "]" : string.Empty);
        }
        public static string DebugNameAndChildren(this ApplicationItem self, bool includeIds = false)
        {
            // The item itself is always named without ids, because includeIds is passed only to
            // the children, for example "Home{News, Contact}".
            return self.DebugName() + "{" + string.Join(", ", self.Children.Select(child => child.DebugName(includeIds))) + "}";
        }
        /// <summary>
        /// Walks Parent links up to the root and inserts each ancestor at the front, so the path
        /// reads root first. The nodes are joined with a double-quote character, and the path is
        /// logged and then returned.
        /// </summary>
        public static string PrintPath(this ApplicationItem applicationItem, bool includeIds = false)
        {
            if (applicationItem == null)
                return "<empty>";

            // With includeIds set, the node id leads each entry, as in "[[id] 'Caption' >>
            // 'Controller']".
            string nodeFormat = includeIds ? "[[{2}] '{0}' >> '{1}']" : "['{0}' >> '{1}']";

            List<string> entries = new List<string>();

            entries.Add(string.Format(nodeFormat, applicationItem.Caption, applicationItem.ControllerType != null ? applicationItem.ControllerType.Name : "Unkown controller type", applicationItem.Id));

            var p = applicationItem.Parent;

            while (p != null)
            {
                entries.Insert(0, string.Format(nodeFormat, p.Caption, p.ControllerType != null ? p.ControllerType.Name : "Unkown controller type", p.Id));

                p = p.Parent;
            }

            var path = string.Join("\"", entries);

            Log.Debug(path);

            return path;
        }

        /// <summary>
        /// Renders the subtree recursively, one line per item, indented by one tab per level of
        /// depth, starting from index. Each line holds the order and caption, two tabs, then
        /// ServerId and VariableName. Children follow in collection order, and a null Children list
        /// ends the recursion for that item.
        /// </summary>
        public static string DumpTree(this ApplicationItem appItem, int index = 0)
        {
            string result = string.Format("{0}[{1}][{2}]\t\t[{3}][{4}]", string.Empty.PadLeft(index, '\t'), appItem.Order, appItem.Caption, appItem.ServerId, appItem.VariableName);

            if(appItem.Children != null)
            {
                foreach (var ai in appItem.Children)
                {
                    result = result + "\n" + DumpTree(ai, index + 1);
                }
            }

            return result;
        }
        #endregion
    }
}

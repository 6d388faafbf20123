/*
 * Builds debug text: a dump of one CMS list record and its related records, the current call stack
 * as a single frame, as full text or as Java stack elements, and descriptions of ApplicationItem
 * trees. The three stack methods share the same frame walk, which first skips constructor frames
 * up to a given type. GetTypeName gives all of them readable names for generic and array types.
 * The record dump and the widget path are also written to the log through YK.H.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Pelvedor;


namespace A
{
    static class PZL
    {
		#region CMSListContent dump
		/// <summary>
		/// Resolves the list definition through the service locator. If it is missing, a not-found
		/// line is logged and nothing else happens. Otherwise each internal and each external
		/// relation is written, and NAI.T resolves the related record for it.
		/// </summary>
		internal static void Q(this CMSListContent content)
		{
			Guard.NotNull(OJK.N(38217), content);
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			builder.AppendLine("");
			builder.AppendLine(OJK.N(123139));
			Pelvedor.Services.ICMSDataService lists = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.ICMSDataService>();
			Pelvedor.CMSList list = lists.GetCMSListById(content.CMSListId);
			if (list == null)
			{
				builder.AppendLine(OJK.N(123228));
				YK.H(builder.ToString(), System.Array.Empty<object>());
				return;
			}
			builder.AppendLine(string.Format(OJK.N(123309), content.Id, list.Name));
			foreach (Pelvedor.DataModel.AMForeignKey relation in list.RelatedCmsLists)
			{
				builder.AppendLine(relation.ToString());
				CMSListContent related = NAI.T(content, relation, null);
				// When no related record is found, only the relation line itself is written.
				if (related != null)
				{
					builder.AppendLine(string.Format(OJK.N(123364), related.Id, lists.GetCMSListById(related.CMSListId).Name));
				}
			}
			// External relations produce the same output, but with their own format string.
			foreach (Pelvedor.DataModel.AMForeignKey relation in list.ExternalRelatedCmsLists)
			{
				builder.AppendLine(relation.ToString());
				NAI.T(content, relation, null);
				var related = NAI.T(content, relation, null);

				if (related != null)
				{
					builder.AppendLine(string.Format(OJK.N(123443), related.Id, lists.GetCMSListById(related.CMSListId).Name));
				}
			}
			// The same header line opens and closes the block, marking where this dump starts and
			// ends in the log.
			builder.AppendLine(OJK.N(123139));

			YK.H(builder.ToString(), System.Array.Empty<object>());
		}
		#endregion
		#region Stacktrace
		/// <summary>
		/// Parses a stacktrace in a readable string representation for debugging.
		/// <para>If called from a constructor provide the type of the constructor. Otherwise the name of the constructor will be used.</para>
		/// </summary>
		/// <param name="skipFrames">Int variable for the position in stacktrace frame array.
		/// <para>0 refers to the current stacktrace point, 1 is the predecessor.</para></param>
		/// <param name="constructorType">Type of the calling constructor.</param>
		/// <param name="withFileInfo">Adds file name and line number.</param>
		/// <returns>String with method name, parameter list and line number.</returns>
		public static string Q(int skipFrames = 0, Type constructorType = null, bool withFileInfo = false)
		{
			// Adding one to skipFrames drops this method's own frame, so 0 starts at the caller.
			// Passing true requests file and line data, which StackFrame only fills when symbol
			// information is available.
			var trace = new StackTrace(skipFrames + 1, true);
			if (trace == null)
			{
				return string.Empty;
			}

			var frames = trace.GetFrames();
			int index = 0;

			// Walks past leading constructor frames. It stops at the first non-constructor frame,
			// or one past the frame whose declaring type has the same GUID as constructorType.
			// Example: frames [Base ctor, Derived ctor, Caller] with Derived given end at index 2,
			// Caller.
			if (constructorType != null)
			{
				for (; index < frames.Length; index++)
				{
					MethodBase method = frames[index].GetMethod();
					if (!method.IsConstructor)
					{
						break;
					}
					if (object.Equals(method.DeclaringType.GUID, constructorType.GUID))
					{
						index++;
						break;
					}
				}
			}
			MethodBase frameMethod = frames[index].GetMethod();
			string fileInfo = string.Empty;
			if (withFileInfo)
			{
				fileInfo = frames[index].GetFileName();
				if (fileInfo != null)
				{
					// Keeps only the part after the last of the separator characters. A separator
					// at index 0 leaves the name whole.
					int separator = fileInfo.LastIndexOfAny(OJK.N(123540).ToCharArray());
					if (separator > 0)
					{
						fileInfo = fileInfo.Substring(separator + 1);
					}
				}
				// In this single-frame version the line number is formatted in even when
				// GetFileName returned null.
				fileInfo = string.Format(OJK.N(123545), fileInfo, frames[index].GetFileLineNumber());
			}

			// Each parameter becomes an optional out marker, then Type.Name and the parameter
			// name. Type.Name is used here, so generic parameter types keep their backtick form,
			// unlike the GetTypeName output of the whole-stack version.
			return string.Format(withFileInfo ? OJK.N(123564) : OJK.N(114649), frameMethod.Name, string.Join(OJK.N(7348), Array.ConvertAll(frameMethod.GetParameters(), new Converter<ParameterInfo, string>(delegate (ParameterInfo parameter) {
				return (parameter.IsOut ? OJK.N(567084) : string.Empty) + parameter.ParameterType.Name + OJK.N(3159) + parameter.Name;
			}))), fileInfo);
		}
        /// <summary>
        /// Returns fixed text for null. For generic types the name is cut at the backtick, so
        /// Dictionary`2 becomes Dictionary, and each argument is named recursively. For arrays the
        /// element's name is followed by a suffix.
        /// </summary>
        private static string GetTypeName(Type type) {
            if (null == type) {
                return OJK.N(123591);
            }
            if (type.IsGenericType || type.ContainsGenericParameters) {
                Type[] arguments = type.GetGenericArguments();
                string text = type.Name;
                int tick = text.IndexOf('`');
                if (tick >= 0) {

                    text = text.Substring(0, tick);
                }
                
                return string.Format(OJK.N(123600), text, string.Join(OJK.N(4046), Enumerable.Select(arguments, delegate (Type argument) {
                    return PZL.GetTypeName(argument);
                })));
            }
            if (type.IsArray) {
                
                return PZL.GetTypeName(type.GetElementType()) + OJK.N(123617);
            }
            return type.Name;
        }

        /// <summary>
        /// Parses the whole stacktrace in a readable string representation for debugging.
        /// <para>If called from a constructor provide the type of the constructor. Otherwise the name of the constructor will be used.</para>
        /// </summary>
        /// <param name="skipFrames">Int variable for the position in stacktrace frame array.
        /// <para>0 refers to the current stacktrace point, 1 is the predecessor.</para></param>
        /// <param name="constructorType">Type of the calling constructor.</param>
        /// <param name="withFileInfo">Adds file name and line number.</param>
        /// <param name="exception">Exception whose type and stacktrace are written first.</param>
        /// <returns>String with method names, parameter lists and line numbers.</returns>
        public static string Q(int skipFrames = 0, Type constructorType = null, bool withFileInfo = false, System.Exception exception = null) {
            // Everything after creating the builder runs inside the try, so a failure during the
            // walk is appended as text and the lines built so far are still returned.
            var builder = new System.Text.StringBuilder();
            try {
                var frames = new StackTrace(skipFrames + 1, true).GetFrames();
                // The exception's type name and its stack trace, or fallback text when the trace
                // is empty, are written before the current frames.
                if (exception != null) {
					GlobalExtensions.AppendLine(builder, OJK.N(123622), new object[]{
						exception.GetType().Name, BasicExtensions.OrWhenNullOrEmpty(exception.StackTrace, OJK.N(123669))
					});
                }
                int index = 0;
                if (constructorType != null) {
                    
                    for ( ; index < frames.Length; index++) {
                        MethodBase frameMethod = frames[index].GetMethod();
                        if (!frameMethod.IsConstructor)
                        {
                            break;
                        }
                        if (object.Equals(frameMethod.DeclaringType.GUID, constructorType.GUID)) {

                            index++; // move up an additional index beyond the constructor
                            break;
                        }
                    }
                }
                MethodBase method = null;
                string fileInfo = string.Empty;
                // Unlike the single-frame overload, every remaining frame from index onward is
                // written, one line each.
                for (int i = index; i < frames.Length; i++) {
                    method = frames[i].GetMethod();
                    fileInfo = string.Empty;
                    if (withFileInfo) {
                        fileInfo = frames[i].GetFileName();
                        if (fileInfo != null) {
                            int separator = fileInfo.LastIndexOfAny(OJK.N(123540).ToCharArray());
                            if (separator > 0) {
                                fileInfo = fileInfo.Substring(separator + 1);
                            }
                            fileInfo = string.Format(OJK.N(123545), fileInfo, frames[i].GetFileLineNumber());
                        }
                        else {
                            // Frames without symbol data get fixed placeholder text instead of a
                            // file name and line.
                            fileInfo = OJK.N(123696);
                        }
                    }
                    string modifiers = string.Empty;
                    // Constructors are not MethodInfo, so their lines carry no modifiers and no
                    // return type.
                    MethodInfo methodInfo = method as MethodInfo;
					if (null != methodInfo) {
						// Public, private and static markers are concatenated in that order,
						// followed by the return type's readable name.
						modifiers = string.Concat(new string[]{
							methodInfo.IsPublic ? OJK.N(123709) : string.Empty,
							methodInfo.IsPrivate ? OJK.N(123724) : string.Empty,
							methodInfo.IsStatic ? OJK.N(123741) : string.Empty,
							PZL.GetTypeName(methodInfo.ReturnType)
						});
					}

					// Parameters are sorted by Position so the text follows the declared order.
					var parameters = from parameter in method.GetParameters()
                              orderby parameter.Position
                              select parameter;

                    // When the method name matches OJK.N(123844), ignoring case, the declaring
                    // type's name is shown in its place. Generic methods add their type arguments
                    // through OJK.N(123855).
                    GlobalExtensions.AppendLine(builder, withFileInfo ? OJK.N(123795) : OJK.N(123756), 
                        new object[] { 
                            fileInfo, modifiers, PZL.GetTypeName(method.DeclaringType), 
                            method.Name.Equals(OJK.N(123844), StringComparison.OrdinalIgnoreCase) ? 
                            PZL.GetTypeName(method.DeclaringType) : method.Name, method.IsGenericMethod ? 
                            string.Format(OJK.N(123855), string.Join(OJK.N(4046), 
                            Enumerable.Select<Type, string>(method.GetGenericArguments(), 
                            delegate(Type argument) {
                                return PZL.GetTypeName(argument);
                            }))) : string.Empty, string.Join(OJK.N(7348), 
                            Enumerable.Select<ParameterInfo, string>(parameters, 
                            delegate(ParameterInfo parameter) {
                                // Parameters without a name fall back to OJK.N(10653), so the
                                // joined text never has an empty name slot.
                                return (parameter.IsOut ? OJK.N(567084) : string.Empty) + PZL.GetTypeName(parameter.ParameterType) + OJK.N(3159) + BasicExtensions.OrWhenNullOrEmpty(parameter.Name, OJK.N(10653));
                            })) 
                        });
                }
            }
            catch (System.Exception error) {
				GlobalExtensions.AppendLine(builder, OJK.N(123866), new object[]{
					error.ToString()
				});
			}
			return builder.ToString();
        }
        /// <summary>
        /// Runs the same constructor-skipping walk, but builds one Java.Lang.StackTraceElement per
        /// frame. Each element takes the declaring type, the formatted method text, the file name
        /// and the line. Errors are logged through YK.V, and the elements gathered before the
        /// failure are returned.
        /// </summary>
        public static Java.Lang.StackTraceElement[] aqk(int skipFrames = 0, Type constructorType = null, bool withFileInfo = false, System.Exception exception = null)
        {
            var result = new System.Collections.Generic.List<Java.Lang.StackTraceElement>();
            try
            {
                var frames = new StackTrace(skipFrames + 1, true).GetFrames();
                
                int index = 0;
                if (constructorType != null)
                {

                    for (; index < frames.Length; index++)
                    {
                        MethodBase frameMethod = frames[index].GetMethod();
                        if (!frameMethod.IsConstructor)
                        {
                            break;
                        }
                        if (object.Equals(frameMethod.DeclaringType.GUID, constructorType.GUID))
                        {

                            index++; // move up an additional index beyond the constructor
                            break;
                        }
                    }
                }
                MethodBase method = null;
                string fileName = string.Empty;
                for (int i = index; i < frames.Length; i++)
                {
                    method = frames[i].GetMethod();
                    fileName = string.Empty;
                    if (withFileInfo)
                    {
                        fileName = frames[i].GetFileName();
                        if (fileName != null)
                        {
                            int separator = fileName.LastIndexOfAny(OJK.N(123540).ToCharArray());
                            if (separator > 0)
                            {
                                // The file name stays bare here, because the element receives the
                                // line number as a separate argument.
                                fileName = fileName.Substring(separator + 1);
                            }

                        }
                        else
                        {
                            fileName = OJK.N(123696);
                        }
                    }

                    var parameters = from parameter in method.GetParameters()
                             orderby parameter.Position
                             select parameter;
                    string methodText = string.Format(OJK.N(123927), 
                        method.Name.Equals(OJK.N(123844), StringComparison.OrdinalIgnoreCase) ?
                        PZL.GetTypeName(method.DeclaringType) : method.Name, method.IsGenericMethod ?
                        string.Format(OJK.N(123855), string.Join(OJK.N(4046),
                        System.Linq.Enumerable.Select<Type, string>(method.GetGenericArguments(),
                        delegate (Type argument)
                        {
                            return PZL.GetTypeName(argument);
                        }))) : string.Empty, string.Join(OJK.N(7348),
                        System.Linq.Enumerable.Select<ParameterInfo, string>(parameters,
                        delegate (ParameterInfo parameter)
                        {
                            return (parameter.IsOut ? OJK.N(567084) : string.Empty) + PZL.GetTypeName(parameter.ParameterType) + OJK.N(3159) + BasicExtensions.OrWhenNullOrEmpty(parameter.Name, OJK.N(10653));
                        })));

                    // GetFileLineNumber gives 0 when no line is known, and that value is passed on
                    // unchanged.
                    result.Add(new Java.Lang.StackTraceElement(PZL.GetTypeName(method.DeclaringType), methodText, fileName, frames[i].GetFileLineNumber()));
                }
            }
            catch (System.Exception error)
            {
				YK.V(OJK.N(123950), new object[]{
					error.ToString()
				});
			}
            return result.ToArray();
        }
        #endregion
        #region GPL
        /// <summary>
        /// Fills four slots: the caption, the controller type name wrapped in OJK.N(117302) and
        /// OJK.N(4167) when set, a client-only marker, and IdDbg wrapped the same way when withId
        /// is true.
        /// </summary>
        public static string Q(this Pelvedor.ApplicationItem widget, bool withId = false) {
			string format = OJK.N(124031);
			object[] args = new object[4];
			args[0] = widget.Caption;
			string controller;
			if (null != widget.ControllerType) {
				controller = OJK.N(117302) + widget.ControllerType.Name + OJK.N(4167);
			}
			else {
				controller = string.Empty;
			}
			args[1] = controller;
			args[2] = (widget.IsClientOnly ? OJK.N(23564) : string.Empty);
			args[3] = (withId ? (OJK.N(117302) + widget.IdDbg + OJK.N(4167)) : string.Empty);
			return string.Format(format, args);
		}
        public static string N(this Pelvedor.ApplicationItem widget, bool withId = false) {
			// The widget's own summary is always built with withId false, while each child uses
			// the withId passed in. Children are joined with OJK.N(7348).
			return string.Format(OJK.N(124056), PZL.Q(widget, false), string.Join(OJK.N(7348), Enumerable.Select<Pelvedor.ApplicationItem, string>(widget.Children, new Func<Pelvedor.ApplicationItem, string>(delegate (Pelvedor.ApplicationItem child) {
				return PZL.Q(child, withId);
			}))));
        }
        /// <summary>
        /// Builds the path root first by inserting each ancestor at the front. Example: C under B
        /// under A gives [A, B, C], joined by OJK.N(7606). The path is logged before it is
        /// returned, and a null widget returns fixed text.
        /// </summary>
        public static string T(this Pelvedor.ApplicationItem widget, bool withId = false) {
            if (widget == null)
            {
                return OJK.N(56203);
            }
            string format =  withId ? OJK.N(124110) : OJK.N(124077);
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            list.Add(string.Format(format, widget.Caption, (widget.ControllerType != null) ? widget.ControllerType.Name : OJK.N(124155), widget.Id));
            Pelvedor.ApplicationItem parent;
            for (Pelvedor.ApplicationItem p = widget.Parent; p != null; p = parent)
            {
                list.Insert(0, string.Format(format, p.Caption, (p.ControllerType != null) ? p.ControllerType.Name : OJK.N(124155), p.Id));
                parent = p.Parent;
            }
            string path = string.Join(OJK.N(7606), list);
            YK.H(path, System.Array.Empty<object>());
            return path;
        }
        /// <summary>
        /// Indents with depth tabs and appends each child after OJK.N(2754) at depth + 1,
        /// recursively. A child at depth 1 gets one tab and a grandchild two. A null Children
        /// collection ends the recursion.
        /// </summary>
        public static string Q(this Pelvedor.ApplicationItem widget, int depth = 0) {
            string text = string.Format(OJK.N(124200), new object[]
            {
                string.Empty.PadLeft(depth, '\t'),
                widget.Order,
                widget.Caption, 
                widget.OT, 
                widget.VariableName
            });
            if (widget.Children != null) {
                foreach (var current in widget.Children) {
                    text = text + OJK.N(2754) + PZL.Q(current, depth + 1);
                }
            }
			return text;
        }
        #endregion
    }
}

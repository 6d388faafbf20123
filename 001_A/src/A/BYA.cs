/*
 * Builds debugging text from the call stack and from widget (BPA) trees, and dumps CMS list
 * content with its related entries through WDA.PJ. Each stack-walking member creates a StackTrace
 * one frame deeper than asked, so its own frame is left out. They share the same showOrigin loop
 * to choose the starting frame and use DescribeType for type names. V with an exception returns
 * one multi-line string, while asz returns Java StackTraceElement objects. The BPA overloads
 * produce a one-line label, a label plus its children, the ancestor path, or an indented subtree
 * built by recursion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;


using Pelvedor;

namespace A
{
	/// <summary>
	/// Debug方法
	/// </summary>
	internal static class BYA
    {
        /// <summary>
        /// CMSリストコンテンツの内容をログ出力する
        /// </summary>
        /// <param name="content"></param>
        internal static void V(this CMSListContent content)
        {
            YEA.J("FA#J(WDWidget, string) wdWidget is null.", content);
            var sb = new StringBuilder();

            sb.AppendLine();
            // The same rule line opens and, on the normal path, closes the dump, so the block
            // stands out in the log.
            sb.AppendLine("■JSON Data Dump -----------------------------");

            // XOA is resolved from the default service locator on every call. Its PJ result for
            // the content's CMSListId decides whether anything beyond the header is dumped.
            var repository = Pelvedor.IoC.ServiceLocator.Default.Resolve<XOA>();
            var list = repository.PJ(content.CMSListId);
            // When no list is found, the note is logged after the header only, without the closing
            // rule line.
            if (list == null)
            {
                sb.AppendLine(" - CMS List Meta Data is null!");
                WDA.PJ(sb.ToString(), new object[0]);
                return;
            }

            sb.AppendLine(string.Format(" - JSON : Id = {0}, Name = {1}", content.Id, list.Name));


            // Internal relations are walked before external ones. Each relation's ToString line is
            // written even when UUA.Z yields null, so unresolved relations still appear in the
            // dump.
            foreach (var relation in list.RelatedCmsLists)
            {
                sb.AppendLine(relation.ToString());
                var related = UUA.Z(content, relation, null);
                if (related != null)
                {

                    // The related entry's list name comes from a second repository lookup keyed by
                    // the related entry's own CMSListId, not the parent's.
                    sb.AppendLine(string.Format(" - Related JSON : Id = {0}, Name = {1}", related.Id, repository.PJ(related.CMSListId).Name));
                }
            }

            foreach (var relation in list.ExternalRelatedCmsLists)
            {
                sb.AppendLine(relation.ToString());

                var related = UUA.Z(content, relation, null);

                if (related != null)
                {
                    sb.AppendLine(string.Format(" - Related JSON : Id = {0}, Name = {1}", related.Id, repository.PJ(related.CMSListId).Name));
                }

            }
            sb.AppendLine("■JSON Data Dump -----------------------------");
            // The whole dump goes out as a single WDA.PJ call with an empty argument array.
            WDA.PJ(sb.ToString(), new object[0]);
        }

        /// <summary>
        /// デバッグ用文字列取得
        /// </summary>
        /// <param name="skipFrames">スキップフレーム数 (デフォルト=0)</param>
        /// <param name="showOrigin">コール元のクラスを明示的に指定する場合に使用する</param>
        /// <param name="includeFilename">ファイル名を含めるかどうか  (デフォルト=false)</param>
        public static string V(int skipFrames = 0, Type showOrigin = null, bool includeFilename = false)
        {
            // skipFrames + 1 leaves out this method's own frame, so skipFrames 0 starts at the
            // caller. Passing true captures file names and line numbers, which exist only when
            // debug symbols are available.
            var frame = new StackTrace(skipFrames + 1, true);
            if (frame == null)
            {
                return string.Empty;
            }

            var frames = frame.GetFrames();
            var framePos = 0;
            // With showOrigin set, frames are scanned from the top and the scan stops at the first
            // frame whose method is not a constructor. If a constructor declared by a type with
            // showOrigin's GUID comes first, the frame after it is used. With showOrigin null,
            // frame 0 is used.
            if (showOrigin != null)
            {
                for (; framePos < frames.Length; framePos++)
                {
                    // コンストラクターの場合は単に回避した
                    var candidate = frames[framePos].GetMethod();
                    if (!candidate.IsConstructor)
                    {
                        break;
                    }
                    if (object.Equals(candidate.DeclaringType.GUID, showOrigin.GUID))
                    {
                        framePos++;
                        break;
                    }
                }
            }
            var currentMethod = frames[framePos].GetMethod();
            var fileName = string.Empty;
            if (includeFilename)
            {
                // フルパス名
                fileName = frames[framePos].GetFileName() ?? string.Empty;
                // ファイル名を調整する
                var idx = fileName.LastIndexOfAny("/\\".ToCharArray());
                if (idx > 0) fileName = fileName.Substring(idx + 1);
                fileName = string.Format("({0}:{1}) ", fileName, frames[framePos].GetFileLineNumber());
            }
            // The result looks like "Bar(Int32 count, String name)". Parameters use
            // ParameterType.Name, so generic types keep their backtick suffix here, unlike in the
            // multi-frame overload.
            return string.Format(includeFilename ? "{2}{0}({1})" : "{0}({1})",
    /*0:*/currentMethod.Name,
    /*1:*/string.Join(", ", Array.ConvertAll<ParameterInfo, string>(currentMethod.GetParameters(), DescribeParameter)),
    /*2:*/fileName
            );
        }

        /// <summary>
        /// Builds a readable type name recursively. Null becomes "void", and generic types drop the
        /// backtick arity and list their arguments, so Dictionary`2 of String and Int32 gives
        /// "Dictionary&lt;String,Int32&gt;". Arrays recurse on the element type, so an Int32 array
        /// gives "Int32[]".
        /// </summary>
        private static string DescribeType(Type type)
        {
            if (null == type)
            {
                return "void";
            }
            if (type.IsGenericType || type.ContainsGenericParameters)
            {
                var arguments = type.GetGenericArguments();

                string str = type.Name;
                int i = str.IndexOf('`');
                if (i >= 0)
                {
                    str = str.Substring(0, i);
                }

                return string.Format("{0}<{1}>",
                    str,
                    string.Join(",", arguments.Select(DescribeGenericArgument))
                );
            }
            if (type.IsArray)
            {
                return DescribeType(type.GetElementType()) + "[]";
            }
            return type.Name;
        }

        /// <summary>
        /// デバッグ用文字列取得
        /// </summary>
        /// <param name="skipFrames">スキップフレーム数 (デフォルト=0)</param>
        /// <param name="showOrigin">コール元のクラスを明示的に指定する場合に使用する</param>
        /// <param name="includeFilename">ファイル名を含めるかどうか  (デフォルト=false)</param>
        /// <param name="exception">出力する例外</param>
        public static string V(int skipFrames = 0, Type showOrigin = null, bool includeFilename = false, Exception exception = null)
        {
            // Unlike the single-frame overload, this walks every frame from the chosen start to
            // the bottom of the stack and returns them all in one string. Any exception during the
            // walk is caught and its text added, so the caller still gets what was built so far.
            var result = new StringBuilder();

            try
            {
                var frame = new StackTrace(skipFrames + 1, true);
                var frames = frame.GetFrames();
                // The exception header precedes the frames; its stack trace and the text "(no
                // stack trace)" are passed to KMA.J.
                if (exception != null)
                {
                    // 例外の出力
                    AMA.J(result, "---Exception : {0}, {1}", new object[] { exception.GetType().Name, KMA.J(exception.StackTrace, "(no stack trace)") });
                }
                var framePos = 0;
                if (showOrigin != null)
                {
                    for (; framePos < frames.Length; framePos++)
                    {
                        // コンストラクターの場合は単に回避した
                        var candidate = frames[framePos].GetMethod();
                        if (!candidate.IsConstructor)
                        {
                            break;
                        }
                        if (object.Equals(candidate.DeclaringType.GUID, showOrigin.GUID))
                        {
                            framePos++;
                            break;
                        }
                    }
                }

                MethodBase method = null;
                var fileName = string.Empty;
                // method and fileName are reset for every frame, so nothing carries over between
                // frames.
                for (int i = framePos; i < frames.Length; i++)
                {
                    method = frames[i].GetMethod();

                    fileName = string.Empty;

                    // With file names on, each frame is prefixed like "(Foo.cs:42) ". A frame
                    // without file information gets " => " instead.
                    if (includeFilename)
                    {
                        // フルパス名
                        fileName = frames[i].GetFileName();
                        if (fileName != null)
                        {
                            // ファイル名を調整する
                            var idx = fileName.LastIndexOfAny("/\\".ToCharArray());
                            if (idx > 0)
                            {
                                fileName = fileName.Substring(idx + 1);
                            }

                            fileName = string.Format("({0}:{1}) ", fileName, frames[i].GetFileLineNumber());
                        }
                        else
                        {
                            fileName = " => ";
                        }

                    }

                    var info = string.Empty;
                    var methodInfo = method as MethodInfo;

                    // Only MethodInfo frames get this prefix: " + " for public, " - " for private,
                    // " s " for static, then the return type via DescribeType. Constructors are
                    // ConstructorInfo, so their prefix stays empty.
                    if (null != methodInfo)
                    {
                        info =
                            (methodInfo.IsPublic ? " + " : string.Empty) +
                            (methodInfo.IsPrivate ? " - " : string.Empty) +
                            (methodInfo.IsStatic ? " s " : string.Empty) +
                            DescribeType(methodInfo.ReturnType);
                    }

                    var paramNames = method.GetParameters();
                    var orderParamNames = paramNames.OrderBy(ParameterPosition);
                    // Each frame starts with two spaces, plus a leading newline only when
                    // includeFilename is set, so without file names the frames are not split by
                    // line breaks. A .ctor shows the class name in place of the method name, and
                    // generic methods list their type arguments in angle brackets. Parameters come
                    // in Position order with their type, and their name is passed with "-" to
                    // KMA.J.
                    AMA.J(result, includeFilename ? "\n  {0}{1}{2}::{3}{4}({5})" : "  {0}{1}{2}::{3}{4}({5})", new object[]
                    {
            /*0:*/fileName,
            /*1:*/info,
            /*2:*/DescribeType(method.DeclaringType),
            /*3:*/method.Name.Equals(".ctor", StringComparison.OrdinalIgnoreCase) ?
                DescribeType(method.DeclaringType) : method.Name, // コンストラクタは、クラス名
            /*4:*/method.IsGenericMethod ?
                string.Format("<{0}>", string.Join(",", method.GetGenericArguments().Select(DescribeMethodGenericArgument))) :
                string.Empty,
            /*5:*/string.Join(", ", orderParamNames.Select(DescribeParameterWithType))
                    });
                }
            }
            catch (Exception ex)
            {
                // The failure text starts on a new line after whatever frames were already
                // written.
                AMA.J(result, "\n...Exception : {0}", new object[] { ex.ToString() });
            }
            return result.ToString();
        }
        /// <summary>
        /// Java用スタックトレース要素の作成
        /// </summary>
        /// <returns></returns>
        /// <param name="skipFrames">Skip frames.</param>
        /// <param name="showOrigin">Calling class to start from.</param>
        /// <param name="includeFilename">If set to <c>true</c> include filename.</param>
        /// <param name="exception">Exception.</param>
        public static Java.Lang.StackTraceElement[] asz(int skipFrames = 0, Type showOrigin = null, bool includeFilename = false, Exception exception = null)
        {
            // Uses the same frame selection and walk as the string overload, but each frame
            // becomes one Java StackTraceElement holding declaring type, method text, file name
            // and line number. On failure WDA.JJ receives the exception text, and the elements
            // collected so far are returned.
            var result = new List<Java.Lang.StackTraceElement>();

            try
            {
                var frame = new StackTrace(skipFrames + 1, true);
                var frames = frame.GetFrames();
                var framePos = 0;
                if (showOrigin != null)
                {
                    for (; framePos < frames.Length; framePos++)
                    {
                        // コンストラクターの場合は単に回避した
                        var candidate = frames[framePos].GetMethod();
                        if (!candidate.IsConstructor)
                        {
                            break;
                        }
                        if (object.Equals(candidate.DeclaringType.GUID, showOrigin.GUID))
                        {
                            framePos++;
                            break;
                        }
                    }
                }

                MethodBase method = null;
                var fileName = string.Empty;
                for (int i = framePos; i < frames.Length; i++)
                {
                    method = frames[i].GetMethod();

                    fileName = string.Empty;

                    // Only the bare file name is kept, without the "(name:line)" wrapping, because
                    // the line number is a separate constructor argument. With includeFilename
                    // false the file name stays an empty string.
                    if (includeFilename)
                    {
                        // フルパス名
                        fileName = frames[i].GetFileName();
                        if (fileName != null)
                        {
                            // ファイル名を調整する
                            var idx = fileName.LastIndexOfAny("/\\".ToCharArray());
                            if (idx > 0)
                            {
                                fileName = fileName.Substring(idx + 1);
                            }
                        }
                        else
                        {
                            fileName = " => ";
                        }

                    }

                    var paramNames = method.GetParameters();
                    var orderParamNames = paramNames.OrderBy(StackParameterPosition);

                    // The method text starts with "::", such as "::Bar(Int32 count)", and follows
                    // the same constructor and generic-argument rules as the string overload.
                    var message = string.Format("::{0}{1}({2})",
            /*0:*/method.Name.Equals(".ctor", StringComparison.OrdinalIgnoreCase) ?
                DescribeType(method.DeclaringType) : method.Name, // コンストラクタは、クラス名
            /*1:*/method.IsGenericMethod ?
                string.Format("<{0}>", string.Join(",", method.GetGenericArguments().Select(DescribeStackGenericArgument))) :
                string.Empty,
            /*2:*/string.Join(", ", orderParamNames.Select(DescribeStackParameter)));
                    result.Add(new Java.Lang.StackTraceElement( 
                        DescribeType(method.DeclaringType), message, fileName, frames[i].GetFileLineNumber()));
                }
            }
            catch (Exception ex)
            {
                WDA.JJ("CUtil#GetExceptionInfo(ex:{0}) : ", new object[]{ex.ToString() });
            }


            return result.ToArray();
        }


        /// <summary>
        /// デバッグ用BPAの一行出力
        /// </summary>
        /// <param name="widget">出力するBPA</param>
        /// <param name="includeId">IDを含めるかどうか</param>
        public static string V(this BPA widget, bool includeId = false)
        {
            // Caption "Home", a controller type named HomeController, not client-only and
            // includeId false give "[Home] <HomeController>"; includeId appends "<" + IdDbg + ">".
            // This overload and the int one differ only in the second argument's type, so callers
            // choose by passing a bool or an int.
            return string.Format("[{0}] {1}{2}{3}", 
                /*0:*/widget.Caption, 
                /*1:*/null != widget.ControllerType ? ("<" + widget.ControllerType.Name + ">") : string.Empty,
                /*2:*/widget.IsClientOnly ? " client_only" : string.Empty,
                /*3:*/includeId ? ("<" + widget.IdDbg + ">") : string.Empty
            );
        }




        /// <summary>
        /// デバッグ用BPAと子の出力
        /// </summary>
        /// <param name="widget">出力するBPA</param>
        /// <param name="includeId">子のIDを含めるかどうか</param>
        public static string T(this BPA widget, bool includeId = false)
        {
            // The first line is the widget's own label without its id. The second holds every
            // child's one-line label, comma-separated, and includeId applies only to the children.
            return string.Format("{0}\r\n{1}", widget.V(false),
                string.Join(", ", widget.Children.Select(child => child.V(includeId)))
            );
        }

        /// <summary>
        /// BPAから最上位ツリーまで出力をする。
        /// </summary>
        /// <returns>The parent tree.</returns>
        /// <param name="widget">tree.</param>
        /// <param name="quoted">キャプションを引用符で囲むかどうか</param>
        public static string Z(this BPA widget, bool quoted = false)
        {
        	// A null widget returns the fixed text without logging anything.
        	if (widget == null)
        	{
        		return "WDWidget is null";	
        	}

            // Each level becomes Caption(<Controller>:Id), or "Caption"(Controller:Id) when
            // quoted, with "CHECK" when no controller type is set.
            var fm = quoted ? "\"{0}\"({1}:{2})" : "{0}(<{1}>:{2})";
            var ss = new List<string>();
            ss.Add(string.Format(fm, widget.Caption, widget.ControllerType != null ? widget.ControllerType.Name : "CHECK", widget.Id ));
            var wdWidget = widget.Parent;
            // Inserting each parent at index 0 while climbing keeps the root first, so a root
            // "Top" with controller Main and id 1 above a child "List" with no controller and id 5
            // gives "Top(<Main>:1) / List(<CHECK>:5)".
            while (wdWidget != null)
            {
                ss.Insert(0, string.Format(fm, wdWidget.Caption, wdWidget.ControllerType != null ?
                                           wdWidget.ControllerType.Name : "CHECK", wdWidget.Id));
                wdWidget = wdWidget.Parent;
            }

            var result = string.Join(" / ", ss);

            // The path is both logged through WDA.PJ and returned.
            WDA.PJ(result, new object[]{ });
            return result;
        }

        /// <summary>
        /// BPAツリーのデバッグ表示
        /// </summary>
        /// <returns>The tree description.</returns>
        public static string V(this BPA widget, int indent = 0)
        {
            // {0,2} right-aligns the tab padding to width 2, so indent 0 prints two spaces, indent
            // 1 a space and a tab, and deeper levels only their tabs.
            var format = "[{0,2}] ({1,1}) '{2}' ({3}) {4}";

            var desc = string.Format(format,
                                // {0} : インデント
                                string.Empty.PadLeft(indent, '\t'),
                                // {1} : 表示の順番
                                widget.Order,
                                // {2} : 表示のタイトル名
                                widget.Caption,
                                // {3} : 表示の構成要素
                                widget.ServerId,
                                // {4} : 変数名
                                widget.VariableName
                                );
            var builder = desc;
            // Each child is rendered by recursion one level deeper and joined with a newline, so
            // the subtree comes back depth-first in Children order. A null Children list ends that
            // branch.
            if (widget.Children != null)
            {
                foreach (var child in widget.Children)
                {
                    builder += "\n" + V(child, indent + 1);
                }
            }

            return builder;
        }

        /// <summary>
        /// Used by the single-frame overload: it marks out parameters with "&lt;out&gt; " and shows
        /// ParameterType.Name rather than DescribeType.
        /// </summary>
        private static string DescribeParameter(ParameterInfo parameter)
        {
            return
                (parameter.IsOut ? "<out> " : string.Empty) +
                parameter.ParameterType.Name + " " + parameter.Name;
        }

        /// <summary>
        /// Forwards to DescribeType so it can serve as a method group in Select.
        /// </summary>
        private static string DescribeGenericArgument(Type type)
        {
            return DescribeType(type);
        }

        /// <summary>
        /// Sort key for OrderBy: the parameter's zero-based position.
        /// </summary>
        private static int ParameterPosition(ParameterInfo parameter)
        {
            return parameter.Position;
        }

        /// <summary>
        /// Forwards to DescribeType for the generic arguments of methods in the exception overload.
        /// </summary>
        private static string DescribeMethodGenericArgument(Type type)
        {
            return DescribeType(type);
        }

        /// <summary>
        /// Like DescribeParameter, but it uses DescribeType names and passes the parameter name
        /// with "-" to KMA.J.
        /// </summary>
        private static string DescribeParameterWithType(ParameterInfo parameter)
        {
            return
                (parameter.IsOut ? "<out> " : string.Empty) +
                (DescribeType(parameter.ParameterType)) + " " + KMA.J(parameter.Name, "-");
        }

        /// <summary>
        /// Same position key, used by asz.
        /// </summary>
        private static int StackParameterPosition(ParameterInfo parameter)
        {
            return parameter.Position;
        }

        /// <summary>
        /// Forwards to DescribeType for asz's generic method arguments.
        /// </summary>
        private static string DescribeStackGenericArgument(Type type)
        {
            return DescribeType(type);
        }

        /// <summary>
        /// Same text as DescribeParameterWithType, used for asz's method text.
        /// </summary>
        private static string DescribeStackParameter(ParameterInfo parameter)
        {
            return
                (parameter.IsOut ? "<out> " : string.Empty) +
                (DescribeType(parameter.ParameterType)) + " " + KMA.J(parameter.Name, "-");
        }
    }
}

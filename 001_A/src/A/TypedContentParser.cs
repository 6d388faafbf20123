using System;
using System.Linq.Expressions;

namespace A 
{
    internal sealed class TypedContentParser : KXI 
    {
        public TypedContentParser(string name, Type type) 
            : base(name, type) 
        { }
        /// <summary>
        /// Success comes from H. Any exception from parsing or H goes to Y with the content and
        /// yields null with success false.
        /// </summary>
        internal object Parse(string content, out bool success) 
        { 
            BHI.I(@"content", content); 
            try 
            { 
                YGI 
                parsed = this.X(content); 
                object 
                result = null; 
                success = this.H(parsed, out result); 
                return result; 
            } 
            catch(Exception 
                exception) 
            { 
                this.Y(content, exception);
            } 
            success = false; 
            return null; 
        }
    }
}

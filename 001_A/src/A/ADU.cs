/*
 * Setting item built on DDU that renders its markup code from resource format strings. The static
 * helpers wrap a label, a value, a null-value marker or a whole setting in those formats, and the
 * two-argument constructor assembles them into G. It also stores a category and keeps an optional
 * chain of bool callbacks that Process runs.
 */
using System;
using Pelvedor.Scripting;

// ReSharper disable once CheckNamespace
namespace A
{
    internal class ADU : DDU
    {
        public ADU(string code, string pCategory = null)
            : base(code)
        {
            Category = pCategory;
        }

        public ADU(string code, string pItemValue, string pCategory = null, bool pDisplayAsNull = false)
        {
            Category = pCategory;

            G = NormalizeCode(string.Format(BWU.J(542090), LabelCode(code), ValueCode(pItemValue), pDisplayAsNull ? SettingItemNullValueDescriptionCode() : string.Empty));
        }

        public static string NormalizeCode(string pSettingCode)
        {
            return string.Format(BWU.J(571441), pSettingCode);
        }

        public static string SettingItemNullValueDescriptionCode()
        {
            return BWU.J(571593);
        }

        public static string LabelCode(string label)
        {
            return string.Format(BWU.J(571765), label);
        }

        /// <summary>
        /// The bool is formatted into the same string. A one-argument call such as NormalizeCode(x)
        /// binds to the single-parameter overload, not this one, because C# prefers the candidate
        /// that needs no default argument.
        /// </summary>
        public static string NormalizeCode(string code, bool normalizeCode = false)
        {
            return string.Format(BWU.J(571987), code, normalizeCode);
        }

        public static string ValueCode(string pLabel)
        {
            return string.Format(BWU.J(572117), pLabel);
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        private string _category;

        #region Processing

        private event Func<bool> ProcessingEvent;

        public void OnProcessing(Func<bool> preValidation)
        {
            ProcessingEvent += preValidation;
        }

        public virtual bool IsProcessing
        {
            get { return ProcessingEvent != null; }
        }

        /// <summary>
        /// With several subscribers the multicast call returns only the last one's result; with
        /// none it returns true.
        /// </summary>
        public virtual bool Process()
        {
            if (ProcessingEvent != null)
            {
                return ProcessingEvent();
            }
            return true;
        }

        #endregion

        protected override void I()
        {
            ControlProxy checkProxy;
            var isPresent = Layout.Controls.TryGetValue(BWU.J(571420), out checkProxy);
            base.I();
        }
    }
}

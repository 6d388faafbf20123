/*
 * Settings list rows built on SharedView. Each row holds a layout template string, passed in or
 * assembled from the static builders, plus optional click handlers; callers check CanExecuteClick
 * and call ExecuteClick. Subclasses open a detail activity, toggle a checkbox value, or bind a
 * switch whose changes are reported through OnChanged.
 */
using System;
using System.Linq;


namespace Pelvedor
{
    /// <summary>
    /// A representation of a single Settingsrow.
    /// </summary>

    internal class SettingsRow : SharedView
    {
        /// <summary>
        /// Bound handlers accumulate; when several are bound, ExecuteClick returns the result of
        /// the last one.
        /// </summary>
        private Func<bool> Click;

        public string Category { get; set; }

        public SettingsRow(string template, string category = null) : base(template)
        {
            Category = category;
        }

        /// <summary>
        /// Assembles a name label, a value label and, when hasArrow is set, an arrow image inside
        /// the standard horizontal container.
        /// </summary>
        public SettingsRow(string name, string value, string category = null, bool hasArrow = false) : base()
        {            
            Category = category;
            Template = CreateOuterContainerTemplate(String.Format("{0}{1}{2}", CreateNameTemplate(name), CreateValueTemplate(value), hasArrow ? CreateArrowTemplate() : string.Empty));
        }

        public void BindClickEvent(Func<bool> action)
        {
            Click += action;
        }

        public virtual bool CanExecuteClick
        {
            get { return Click != null; }
        }

        /// <summary>
        /// With no handler bound the click counts as successful, which lets the detail subclasses
        /// open their screen without a handler.
        /// </summary>
        public virtual bool ExecuteClick()
        {
            return Click == null || Click();
        }

        protected override void DoBindLayout()
        {
            Scripting.ControlProxy arrowImage;
            Layout.Controls.TryGetValue("arrowImage", out arrowImage); 

            base.DoBindLayout();
        }

        // Static methods to build base templates for SettingsRows
        public static string CreateOuterContainerTemplate(string content)
        {
            return $"<container direction=\"H\" margin=\"0,5,0,5\" min-height=\"44\"> {content} </container>";
        }

        // Arrow
        public static string CreateArrowTemplate()
        {
            return "<image width=\"10\" Height=\"14\" name=\"arrowImage\" gravity=\"center\" margin=\"0,0,0,16\" />";
        }
        // Names labels
        public static string CreateNameTemplate(string name)
        {
            // The text is XML-escaped because it is placed inside an attribute value of the
            // template; CreateValueTemplate does the same.
            return $"<label value=\"{System.Security.SecurityElement.Escape(name)}\" TextColor=\"HeaderTextColor\" fontsize=\"17\" Maxlines=\"1\" name=\"nameLabel\" gravity=\"center\" />";
        }

        // value labels
        public static string CreateSwitchControlTemplate(string switchName, bool value = false)
        {
            // switchName is inserted without escaping, and the bool is written as True or False.
            return $"<switch name=\"{switchName}\" value=\"{value}\" osstyle=\"true\" gravity=\"right\" />";
        }

        public static string CreateValueTemplate(string value)
        {
            return $"<label value=\"{System.Security.SecurityElement.Escape(value)}\" TextColor=\"ThirdTextColor\" width=\"wrap_content\" fontsize=\"15\" Maxlines=\"1\" name=\"valueLabel\" gravity=\"center\" />";
        }

        // The template builders under the names of A/SwitchCell (twin: SettingsRowSwitch).
        internal static string R(string content) => CreateOuterContainerTemplate(content);
        internal static string FC(string name) => CreateNameTemplate(name);
        internal static string R(string switchName, bool value) => CreateSwitchControlTemplate(switchName, value);
    }

    /// <summary>
    /// A representation of a single SettingsRow with detail item
    /// </summary>
    internal class SettingsRowWithDetail : SettingsRow
    {
        private ApplicationItem DetailItem;

        public SettingsRowWithDetail(string template, ApplicationItem detailItem, string category = null) : base(template, category)
        {
            DetailItem = detailItem;
        }

        public SettingsRowWithDetail(string name, string value, ApplicationItem detailItem, string category = null) : base(name, value, category, true)
        {
            DetailItem = detailItem;
        }

        /// <summary>
        /// Always clickable, since a click opens the detail even without a handler.
        /// </summary>
        public override bool CanExecuteClick
        {
            get { return true; }
        }

        /// <summary>
        /// Opens DetailItem only when the bound handler, if any, returns true. Returns false when
        /// the handler refuses or DetailItem is null.
        /// </summary>
        public override bool ExecuteClick()
        {
            if (base.ExecuteClick() && DetailItem != null)
            {
                UIManager.StartActivity(DetailItem, null, null);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A representation of a SettingsRow with Detail layout-template
    /// </summary>
    internal class SettingsRowWithDetailTemplate : SettingsRow
    {
        private SharedView detailView;
        private string detailCaption;

        public Action<LayoutTemplate> BindDetailLayout { get; set; }

        public SettingsRowWithDetailTemplate(string rowTemplate, SharedView detailView, string detailCaption, string category = null) : base(rowTemplate, category)
        {
            this.detailView = detailView;
            this.detailCaption = detailCaption;
        }

        /// <summary>
        /// The row name doubles as the caption of the detail screen.
        /// </summary>
        public SettingsRowWithDetailTemplate(string name, string value, SharedView detailView, string category = null) : base(name, value, category, true)
        {
            detailCaption = name;
            this.detailView = detailView;
        }

        public override bool CanExecuteClick
        {
            get { return true; }
        }

        /// <summary>
        /// Builds the detail item on every click from the current app item, the caption and the
        /// shared detail view.
        /// </summary>
        public override bool ExecuteClick()
        {
            if (base.ExecuteClick())
            {
                UIManager.StartActivity(SettingsDetailTemplateViewController.MakeAppItem(AppData.CurrentItem, detailCaption, detailView), null, null);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A representation of a Boolean SettingsRow
    /// </summary>
    internal class SettingsRowBoolean : SettingsRow
    {       
        private bool boolValue; // default to false

        protected override void DoBindLayout()
        {
            base.DoBindLayout();
        }

        /// <summary>
        /// The row shows the name and a checkbox image. Each click flips the stored value, rebinds
        /// the layout and passes the new value to onSelect, always reporting success.
        /// </summary>
        public SettingsRowBoolean(System.Action<bool> onSelect, string name, bool currentValue, string category = null) : base(CreateOuterContainerTemplate(
                string.Format("{0}{1}", CreateNameTemplate(name), "<image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"center\" />")), category)
        {
            boolValue = currentValue;
            BindClickEvent(() =>
            {
                this.boolValue = !this.boolValue;
                DoBindLayout();
                onSelect?.Invoke(boolValue);
                return true;
            });
        }

    }

    /// <summary>
    /// A representation of a Boolean switch SettingsRow
    /// </summary>
    internal class SettingsRowSwitch: SettingsRow
    {
        private bool defaultValue;

        internal System.Action<bool> OnChanged { get; set; }

        /// <summary>
        /// Looks the switch up in Layout on each read. It is null until LoadLayout has built the
        /// layout, or when no control is named chkSwitch.
        /// </summary>
        internal Controls.DWSwitch SwitchControl
        {
            get
            {
                return Layout.FindControl<Controls.DWSwitch>("chkSwitch");
            }
        }
        internal SettingsRowSwitch(string name, bool value, string category = null) : base(CreateOuterContainerTemplate(
               String.Concat(CreateNameTemplate(name), CreateSwitchControlTemplate("chkSwitch", value))), category)
        {
            // The switch is wired on each bind rather than here, because its controls only exist
            // once the layout has been built.
            OnBindLayout = HandleLayoutBinding;
            this.defaultValue = value;
        }

        /// <summary>
        /// Pushes defaultValue into the switch on each bind, so a rebuilt or rebound row shows the
        /// last known state. Each user change copies the switch value back into defaultValue before
        /// OnChanged is raised.
        /// </summary>
        private void HandleLayoutBinding(LayoutTemplate layout)
        {
            var intSwitch = layout.FindControl<Controls.DWSwitch>("chkSwitch");
            if (intSwitch != null)
            {
                intSwitch.Value = defaultValue;
                intSwitch.UpdateControl();
            }
            var switchProxy = layout.FindProxy<Scripting.SwitchProxy>("chkSwitch");

            if (switchProxy != null)
            {
                switchProxy.ValueChanged += (s, e) => 
                {                    
                    if (intSwitch != null)
                    {
                        defaultValue = MitaDex.Global.DBBool(intSwitch.GetValue());
                        OnChanged?.Invoke(defaultValue);
                    }
                };
            }
        }
    }
}

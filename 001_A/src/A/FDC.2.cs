using System;
using System.IO;
using System.Xml.Serialization;

#if __ANDROID__
using Android.Content;
using Android.Support.V4.Content;
#endif

namespace A
{
    [SXQ("Foto", 2, "Picasa"), RZQ(AllMembers = true)]
    sealed class FDC : PCQ<CAC>
    {
        internal static VXQ<string, string> ZA = new VXQ<string, string>(25, MGB.Q(498856), string.Empty, ReadAll, new TimeSpan(1, 0, 0), 8);
        protected override string VNC(Pelvedor.ApplicationItem item)
        {
            {
                return string.Format(MGB.Q(498833), item[MGB.Q(135484)], item[MGB.Q(498640)], item[MGB.Q(221094)]);
            }
        }
        protected override CAC INC(Pelvedor.ApplicationItem item)
        {
            {
                return new CAC(item[MGB.Q(135484)], item[MGB.Q(221094)], item[MGB.Q(498640)]);
            }
        }
        private static string ReadAll(MemoryStream stream) { using (StreamReader reader = new StreamReader(stream)) { return reader.ReadToEnd(); } }
    }
    [SXQ("Foto", 3, "Pelvedor CMS"), RZQ(AllMembers = true)]
    sealed class JDC : PCQ<RDC>
    {
        protected override string VNC(Pelvedor.ApplicationItem item) { return string.Format(MGB.Q(498879), item.Id); }
        protected override RDC INC(Pelvedor.ApplicationItem item)
        {
            {
                {
                    return new RDC(WOC.H(ResolveServerItem(item), true));
                }
            }
        }
        private Pelvedor.ApplicationItem ResolveServerItem(Pelvedor.ApplicationItem item)
        {
            {
                if (item.IsClientOnly && item.Parent != null) { return ResolveServerItem(item.Parent); }
                if (item.Parent == null) { return null; }
                return item;
            }
        }
    }
    [System.Diagnostics.DebuggerDisplay("InternalGuid: {InternalGuid}"), RZQ(AllMembers = true)]
    sealed class ZAC : XDC
    {
        private string imageUrl;
        private string thumbUrl;
        private string caption;
        private string internalGuid;
        public ZAC() { InternalGuid = System.Guid.NewGuid().ToString(); }
        public ZAC(string imageUrl, string thumbUrl = "", string caption = "") : this()
        {
            {
                ImageUrl = imageUrl;
                ThumbUrl = thumbUrl;
                Caption = PYC.T(caption);

            }
        }
        public ZAC(Pelvedor.CMSListContent content) : this()
        {
            {
                var url = !string.IsNullOrEmpty(content.Url) ? content.Url : CJC.GQ(content.ImageId);
                ImageUrl = url;
                ThumbUrl = url;
                Caption = PYC.T(content.Name ?? string.Empty);
            }
        }
        public string ImageUrl
        {
            get
            {
                { return imageUrl; }
            }
            set
            {
                { imageUrl = value; }
            }
        }
        public string ThumbUrl
        {
            get
            {
                { return thumbUrl; }
            }
            set
            {
                { thumbUrl = value; }
            }
        }
        public string Caption { get { return caption; } set { caption = value; } }
        public string InternalGuid { get { return internalGuid; } set { internalGuid = value; } }
    }
    sealed class TAC
    {
        private static TAC current;
        private string baseDir;
        public TAC(string baseDir) { {  Current = this;  BaseDir = baseDir; } }
        internal static TAC Current { get { return current; } private set { current = value; } }
        public string BaseDir { get { return baseDir; } private set { baseDir = value; } }
    }
    sealed class HAC : Pelvedor.IControlDataBinding
    {
        private string text;
        private string binding;
        private string control;
        private bool isRequired;
        private Type type;
        private string group;
        internal HAC() {  }
        internal HAC(TKQ property) : this()
        {
          
           {
                Binding = property.Name;
                Text = property.DisplayName;
                IsRequired = !property.IsNullable;
                Control = property.DataTypeId.ToString();
                
            }
        }
        public string Text { get { return text; } set { text = value; } }
        public string Binding { get { return binding; } set { binding = value; } }
        public string Control { get { return control; } set { control = value; } }
        public bool IsRequired { get { return isRequired; } set { isRequired = value; } }
        public Type Type { get { return type; } set { type = value; } }
        public string Group { get { return group; } set { group = value; } }
    }
}

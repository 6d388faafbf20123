namespace Pelvedor.Widgets
{
    using System;
    using System.Linq;
    using Pelvedor.Helpers;
    using Pelvedor.IoC;
    using Pelvedor.Services;

    /// <summary>
    /// What a scanned code does, shared by the "QRCode" scanner and its "QRHistory" list.
    /// A scanner item may link a data list (a "DataList"/"Lijst" item among its data sources or children): then every
    /// scan opens that list filtered on the scanner's "FilterField" (the "__qr_scan_filter" argument that
    /// DLDataContainer applies). Else the text is recognized by its form: "BB:" and a building block's id, caption or
    /// variable name opens that block; tel:, mailto:, sms:/smsto:, a vCard, or a web address are handed to the dialer,
    /// the mail app, the messaging app, the contacts service or the web view; any other text is shown.
    /// </summary>
    internal static class QRScanHelper
    {
        internal const string FilterFieldKey = "FilterField";

        /// <summary>The data list item that a scan of this scanner item filters, or null.</summary>
        internal static ApplicationItem GetDataListApplicationItem(ApplicationItem scanner)
        {
            if (scanner == null)
                return null;
            return scanner.DataSources.Concat(scanner.Children)
                .FirstOrDefault(item => item.ControllerType != null && item.ControllerType.Extends(typeof(DLController)));
        }

        /// <summary>The field of the linked data list that the scanned text is compared with.</summary>
        internal static string GetDataListFilterField(ApplicationItem scanner)
        {
            return scanner == null ? null : scanner[FilterFieldKey];
        }

        /// <summary>
        /// The action for a scanned text, or null for an empty one. onResume is called when the action is done, so
        /// that the scanner scans again.
        /// </summary>
        internal static Action HandleAction(WidgetBase widget, string result, out bool resultWasRecognized, out QRResultType resultType, Action onResume = null)
        {
            var text = (result ?? string.Empty).Trim();
            resultWasRecognized = text.Length > 0;
            resultType = TypeOf(text);
            switch (resultType)
            {
                case QRResultType.Empty:
                    return null;
                case QRResultType.BuildingBlock:
                    return Then(() => widget.ShowLink("block://" + text.Substring(3).Trim()), onResume);
                case QRResultType.PhoneNumber:
                    return Then(() => UIManager.StartActivity(text.Substring(4).CreateDialIntent(), widget.Context), onResume);
                case QRResultType.Email:
                    return Then(() => UIManager.StartActivity(IntentHelper.CreateMailIntent(text.Substring(7), string.Empty, null), widget.Context), onResume);
                case QRResultType.SMS:
                    return Then(() => UIManager.StartActivity(IntentHelper.CreateSmsIntent(global::Android.Net.Uri.Parse(text)), widget.Context), onResume);
                case QRResultType.ContactInfo:
                    return Then(() => ServiceLocator.Default.Resolve<IContactsService>().AddFromVCard(text), onResume);
                case QRResultType.URL:
                    return Then(() => widget.ShowLink(text), onResume);
                default:
                    return () => widget.ShowMessage(widget.ApplicationItem.Caption, text, null, button => onResume?.Invoke());
            }
        }

        static QRResultType TypeOf(string text)
        {
            if (text.Length == 0)
                return QRResultType.Empty;
            if (text.StartsWith("BB:", StringComparison.OrdinalIgnoreCase))
                return QRResultType.BuildingBlock;
            if (text.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                return QRResultType.PhoneNumber;
            if (text.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                return QRResultType.Email;
            if (text.StartsWith("sms:", StringComparison.OrdinalIgnoreCase) || text.StartsWith("smsto:", StringComparison.OrdinalIgnoreCase))
                return QRResultType.SMS;
            if (text.StartsWith("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase))
                return QRResultType.ContactInfo;
            if (text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || text.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                || text.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                return QRResultType.URL;
            return QRResultType.Text;
        }

        static Action Then(Action action, Action onResume)
        {
            return () =>
            {
                action();
                onResume?.Invoke();
            };
        }
    }
}

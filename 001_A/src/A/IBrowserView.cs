/*
 * Abstracts a web view that renders HTML strings and content-model fragments and reports whether
 * it can go back, forward or refresh. LoadHtml overloads vary by base URL, given as string or Uri,
 * and by MIME type. FragmentHtml renders a list, list entry or application item,
 * FragmentHtmlFromSource does the same from a supplied string, and both take a CompletedEventArgs
 * handler.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface IBrowserView
	{
		string BrowserTitle { get; }
		bool AllowJavaScript { get; }
		bool EnableDefaultImageHandling { get; }
		bool EnableDefaultPageHandling { get; }

		void LoadHtml(string content);
		void LoadHtml(string content, string baseUrl);
		void LoadHtml(string content, Uri baseUrl);
		void LoadHtml(string content, string baseUrl, string mimeType);
		void LoadHtml(string content, Uri baseUrl, string mimeType);
		
		bool CanGoBack();
		void FragmentHtml(Pelvedor.CMSList fragment, EventHandler<Pelvedor.CompletedEventArgs> process);
		void FragmentHtml(CMSListContent ModelObject, EventHandler<Pelvedor.CompletedEventArgs> process);
		void FragmentHtml(Pelvedor.ApplicationItem fragment, EventHandler<Pelvedor.CompletedEventArgs> process);

		bool CanGoForward();
		void FragmentHtmlFromSource(Pelvedor.CMSList fragment, string model, EventHandler<Pelvedor.CompletedEventArgs> process);
		void FragmentHtmlFromSource(CMSListContent presentationModel, string source, EventHandler<Pelvedor.CompletedEventArgs> process);
		void FragmentHtmlFromSource(Pelvedor.ApplicationItem fragment, string model, EventHandler<Pelvedor.CompletedEventArgs> process);

		bool CanRefresh();
	}
}

// Stand-in for Mono.Android's Android.Graphics.Pdf.PdfRenderer: a plain renderer. It reads the document's page count
// and page sizes (in points, 1/72 inch, from each page's or its parent's MediaBox) but draws no page content: a
// rendered page is a white sheet. A file that is not a PDF throws, as on Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Android.OS;

namespace Android.Graphics.Pdf
{
	public sealed partial class PdfRenderer : Java.Lang.Object
	{
		private static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![A-Za-z])");
		private static readonly Regex MediaBox = new Regex(@"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
		private static readonly Regex PagesCount = new Regex(@"/Type\s*/Pages\b[^>]*?/Count\s+(\d+)|/Count\s+(\d+)[^>]*?/Type\s*/Pages\b");

		private readonly List<Tuple<int, int>> pageSizes = new List<Tuple<int, int>>();
		private Page openPage;
		private bool closed;

		public PdfRenderer(ParcelFileDescriptor input)
		{
			byte[] data;
			Stream s = input.Stream;
			s.Position = 0;
			using (var copy = new MemoryStream())
			{
				s.CopyTo(copy);
				data = copy.ToArray();
			}
			string text = Encoding.Latin1.GetString(data);
			if (!text.StartsWith("%PDF-"))
				throw new IOException("file not in PDF format or corrupted");
			Tuple<int, int> inherited = Size(MediaBox.Match(text)) ?? Tuple.Create(612, 792);
			foreach (Match page in PageObject.Matches(text))
			{
				int start = text.LastIndexOf(" obj", page.Index, StringComparison.Ordinal);
				int end = text.IndexOf("endobj", page.Index, StringComparison.Ordinal);
				string obj = text.Substring(Math.Max(0, start), (end < 0 ? text.Length : end) - Math.Max(0, start));
				pageSizes.Add(Size(MediaBox.Match(obj)) ?? inherited);
			}
			// Pages kept in compressed object streams can't be seen; the page tree's count still tells how many.
			if (pageSizes.Count == 0)
			{
				Match count = PagesCount.Match(text);
				int n = count.Success ? int.Parse(count.Groups[1].Success ? count.Groups[1].Value : count.Groups[2].Value) : 0;
				for (int i = 0; i < n; i++)
					pageSizes.Add(inherited);
			}
		}

		private static Tuple<int, int> Size(Match box)
		{
			if (!box.Success)
				return null;
			Func<int, double> v = i => double.Parse(box.Groups[i].Value, CultureInfo.InvariantCulture);
			return Tuple.Create((int)Math.Abs(v(3) - v(1)), (int)Math.Abs(v(4) - v(2)));
		}

		public int PageCount
		{
			get
			{
				ThrowIfClosed();
				return pageSizes.Count;
			}
		}

		/// <summary>Opens a page; only one page may be open at a time.</summary>
		public Page OpenPage(int index)
		{
			ThrowIfClosed();
			if (openPage != null)
				throw new InvalidOperationException("Current page not closed");
			if (index < 0 || index >= pageSizes.Count)
				throw new ArgumentException("Invalid page index");
			openPage = new Page(this, index, pageSizes[index].Item1, pageSizes[index].Item2);
			return openPage;
		}

		public void Close()
		{
			ThrowIfClosed();
			if (openPage != null)
				throw new InvalidOperationException("Current page not closed");
			closed = true;
		}

		private void ThrowIfClosed()
		{
			if (closed)
				throw new InvalidOperationException("Already closed");
		}

		public sealed partial class Page : Java.Lang.Object
		{
			private readonly PdfRenderer renderer;
			private bool closed;

			internal Page(PdfRenderer renderer, int index, int width, int height)
			{
				this.renderer = renderer;
				Index = index;
				Width = width;
				Height = height;
			}

			public int Index { get; private set; }
			public int Width { get; private set; }
			public int Height { get; private set; }

			/// <summary>Draws the page, fitted to the bitmap unless a transform is given, within destClip: a blank
			/// white sheet here.</summary>
			public void Render(Bitmap destination, Rect destClip, Matrix transform, PdfRenderMode renderMode)
			{
				if (closed)
					throw new InvalidOperationException("Already closed");
				using (var canvas = new Canvas(destination))
				{
					if (destClip != null)
						canvas.ClipRect(destClip);
					if (transform != null)
						canvas.Concat(transform);
					else
						canvas.Scale((float)destination.Width / Width, (float)destination.Height / Height);
					using (var paint = new Paint())
					{
						paint.Color = Color.White;
						canvas.DrawRect(0, 0, Width, Height, paint);
					}
				}
			}

			public void Close()
			{
				if (closed)
					throw new InvalidOperationException("Already closed");
				closed = true;
				renderer.openPage = null;
			}
		}
	}
}

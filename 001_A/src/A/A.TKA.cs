/*
 * Declares a photo viewer bound to a gallery item, with show, hide, caption and close.
 */
using Android.Widget;
using Pelvedor;

namespace A
{
	internal interface IPhotoViewer
	{
		void Bind(IGalleryItem item);
		void Show();
		void Hide();
		void Refresh();
		void SetCaption(string caption);
		void Close();
	}
}

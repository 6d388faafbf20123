/*
 * Drawing surface that SignatureBase writes strokes into without platform types; RefreshView
 * requests a repaint.
 */
namespace Valvonix.Signature
{
    internal interface IPath
    {
        void RefreshView();
        bool IsEmpty { get; }
        void LineTo(float f, float f1);
        void MoveTo(float x, float y);
        void AddCircle(float x, float y, float p);
        void QuadTo(float xControl, float yControl, float x, float y);
    }
}

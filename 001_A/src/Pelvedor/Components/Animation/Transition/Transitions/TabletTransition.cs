/*
 * Turns each page about its vertical centre axis. As the offset rises, the left page goes from 0
 * to 30 degrees and the right page from -30 to 0. Each page is shifted sideways by how far the 3D
 * rotation pulls its far corner inward, computed with a camera and a matrix.
 */
using System;
using Android.Graphics;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition.Transitions
{
	internal class TabletTransition : ITransition
	{
		/// <summary>
		/// These static scratch objects are reused by every call and every instance, so no
		/// allocation happens per frame.
		/// </summary>
		private static Matrix   _matrix     = new Matrix();
		private static Camera   _camera     = new Camera();
		private static float[]  _tempFloat2 = new float[2];
		private float rotation,
		              translation;

		public void Animate(TransitionInfo info)
		{
			if (info.Direction==TransitionDirection.None) return;

			if (info.Left!=null)
			{
				TransitionUtils.ManageLayer
				(
					view: info.Left,
		 			enable: true
				);

				rotation = 30*info.PositionOffset;
				translation = GetOffsetXForRotation(rotation,info.Left.MeasuredWidth,info.Left.MeasuredHeight);

				ViewHelper.SetPivotX(info.Left,info.Left.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Left,info.Left.MeasuredHeight*.5f);
				ViewHelper.SetTranslationX(info.Left,translation);
				ViewHelper.SetRotationY(info.Left,rotation);
			}

			if (info.Right!=null)
			{
				TransitionUtils.ManageLayer
				(
					view: info.Right,
		 			enable: true
				);

				rotation = -30*(1-info.PositionOffset);
				translation = GetOffsetXForRotation(rotation,info.Right.MeasuredWidth,info.Right.MeasuredHeight);

				ViewHelper.SetPivotX(info.Right,info.Right.MeasuredWidth*.5f);
				ViewHelper.SetPivotY(info.Right,info.Right.MeasuredHeight*.5f);
				ViewHelper.SetTranslationX(info.Right,translation);
				ViewHelper.SetRotationY(info.Right,rotation);
			}
		}

		private static float GetOffsetXForRotation(float degrees, int width, int height)
		{
			_matrix.Reset();
			_camera.Save();
			// The camera rotates by the absolute angle, and the sign is applied to the result on
			// return.
			_camera.RotateY(Math.Abs(degrees));
			_camera.GetMatrix(_matrix);
			_camera.Restore();
			// The pre and post translation centre the camera rotation on the view instead of its
			// origin.
			_matrix.PreTranslate(-width*.5f,-height*.5f);
			_matrix.PostTranslate(width*.5f,height*.5f);
			_tempFloat2[0] = width;
			_tempFloat2[1] = height;
			_matrix.MapPoints(_tempFloat2);
			// Maps the corner (width, height) and returns how far its x moved inward, signed like
			// degrees. For example, 0 degrees gives 0.
			return (width-_tempFloat2[0])*(degrees>0.0f?1.0f:-1.0f);
		}
	}
}

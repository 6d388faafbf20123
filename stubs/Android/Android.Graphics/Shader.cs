// Stand-in for Mono.Android's Android.Graphics.Shader: what fills a paint's shapes, made into a SkiaSharp SKShader
// with its local matrix when drawn.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Shader : Java.Lang.Object
	{
		public enum TileMode
		{
			Clamp,
			Repeat,
			Mirror,
		}

		private Matrix localMatrix;

		public Shader()
		{
		}

		public void SetLocalMatrix(Matrix localM)
		{
			localMatrix = localM == null || localM.IsIdentity ? null : new Matrix(localM);
		}

		/// <summary>The kind of shader; the base Shader fills nothing.</summary>
		internal virtual SKShader CreateNative()
		{
			return SKShader.CreateEmpty();
		}

		internal SKShader Native
		{
			get
			{
				SKShader s = CreateNative();
				return localMatrix == null ? s : s.WithLocalMatrix(localMatrix.Native);
			}
		}

		internal static SKShaderTileMode ToNative(TileMode mode)
		{
			return mode == TileMode.Repeat ? SKShaderTileMode.Repeat : mode == TileMode.Mirror ? SKShaderTileMode.Mirror : SKShaderTileMode.Clamp;
		}
	}
}

using System;

namespace SolriTo.Graphics.Math
{
	/// <summary>
	/// 4x4 transform matrix, stored row by row, applied to column vectors: (A * B).Transform(p)
	/// applies B first, then A.
	/// </summary>
	public class Matrix
	{
		float[] m_values = new float[16];

		/// <summary>
		/// Creates an identity matrix.
		/// </summary>
		public Matrix()
		{
			m_values[0] = m_values[5] = m_values[10] = m_values[15] = 1.0f;
		}

		public float this[int row, int column]
		{
			get { return m_values[row * 4 + column]; }
			set { m_values[row * 4 + column] = value; }
		}

		public static Matrix Translation3d(float x, float y, float z)
		{
			Matrix m = new Matrix();
			m[0, 3] = x;
			m[1, 3] = y;
			m[2, 3] = z;
			return m;
		}

		public static Matrix RotationX(float angle)
		{
			Matrix m = new Matrix();
			float c = (float)System.Math.Cos(angle), s = (float)System.Math.Sin(angle);
			m[1, 1] = c; m[1, 2] = -s;
			m[2, 1] = s; m[2, 2] = c;
			return m;
		}

		public static Matrix RotationY(float angle)
		{
			Matrix m = new Matrix();
			float c = (float)System.Math.Cos(angle), s = (float)System.Math.Sin(angle);
			m[0, 0] = c; m[0, 2] = s;
			m[2, 0] = -s; m[2, 2] = c;
			return m;
		}

		public static Matrix RotationZ(float angle)
		{
			Matrix m = new Matrix();
			float c = (float)System.Math.Cos(angle), s = (float)System.Math.Sin(angle);
			m[0, 0] = c; m[0, 1] = -s;
			m[1, 0] = s; m[1, 1] = c;
			return m;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			Matrix m = new Matrix();
			for (int row = 0; row < 4; row++)
				for (int column = 0; column < 4; column++)
				{
					float sum = 0.0f;
					for (int i = 0; i < 4; i++)
						sum += a[row, i] * b[i, column];
					m[row, column] = sum;
				}
			return m;
		}

		/// <summary>
		/// Inverse of a rotation and translation matrix, the only kind that the models build.
		/// </summary>
		public Matrix Invert()
		{
			Matrix m = new Matrix();
			for (int row = 0; row < 3; row++)
				for (int column = 0; column < 3; column++)
					m[row, column] = this[column, row];

			Vector t = m.TransformNormal(new Vector(this[0, 3], this[1, 3], this[2, 3]));
			m[0, 3] = -t.X;
			m[1, 3] = -t.Y;
			m[2, 3] = -t.Z;
			return m;
		}

		/// <summary>
		/// Transforms a point: rotation and translation.
		/// </summary>
		public Vector Transform(Vector v)
		{
			return TransformNormal(v) + new Vector(this[0, 3], this[1, 3], this[2, 3]);
		}

		/// <summary>
		/// Transforms a direction: rotation only.
		/// </summary>
		public Vector TransformNormal(Vector v)
		{
			return new Vector(
				this[0, 0] * v.X + this[0, 1] * v.Y + this[0, 2] * v.Z,
				this[1, 0] * v.X + this[1, 1] * v.Y + this[1, 2] * v.Z,
				this[2, 0] * v.X + this[2, 1] * v.Y + this[2, 2] * v.Z);
		}
	}
}

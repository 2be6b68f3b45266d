using System;

namespace SolriTo.Graphics.Math
{
	/// <summary>
	/// Three component vector used for positions, directions and colors. It is a reference type:
	/// Set changes it in place, while the operators always return a new vector.
	/// </summary>
	public class Vector
	{
		float m_x = 0.0f;
		float m_y = 0.0f;
		float m_z = 0.0f;

		public Vector()
		{
		}

		public Vector(float x, float y, float z)
		{
			Set(x, y, z);
		}

		public float X
		{
			get { return m_x; }
		}

		public float Y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public float Z
		{
			get { return m_z; }
		}

		public void Set(float x, float y, float z)
		{
			m_x = x;
			m_y = y;
			m_z = z;
		}

		public void Set(Vector v)
		{
			Set(v.m_x, v.m_y, v.m_z);
		}

		/// <summary>
		/// Setting the length scales the vector along its direction; a zero vector stays zero.
		/// </summary>
		public float Length
		{
			get { return (float)System.Math.Sqrt(this ^ this); }
			set
			{
				float length = Length;
				if (length > 0.0f)
					Set(this * (value / length));
			}
		}

		public Vector Normalized()
		{
			Vector v = new Vector(m_x, m_y, m_z);
			v.Length = 1.0f;
			return v;
		}

		public Vector Cross(Vector v)
		{
			return new Vector(m_y * v.m_z - m_z * v.m_y, m_z * v.m_x - m_x * v.m_z, m_x * v.m_y - m_y * v.m_x);
		}

		public static Vector operator +(Vector a, Vector b)
		{
			return new Vector(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
		}

		public static Vector operator -(Vector a, Vector b)
		{
			return new Vector(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
		}

		/// <summary>
		/// Adds the value to every component, e.g. a center plus a radius gives a box corner.
		/// </summary>
		public static Vector operator +(Vector a, float f)
		{
			return new Vector(a.m_x + f, a.m_y + f, a.m_z + f);
		}

		public static Vector operator -(Vector a, float f)
		{
			return new Vector(a.m_x - f, a.m_y - f, a.m_z - f);
		}

		public static Vector operator *(Vector a, float f)
		{
			return new Vector(a.m_x * f, a.m_y * f, a.m_z * f);
		}

		public static Vector operator *(float f, Vector a)
		{
			return a * f;
		}

		public static Vector operator /(Vector a, float f)
		{
			return new Vector(a.m_x / f, a.m_y / f, a.m_z / f);
		}

		/// <summary>
		/// Dot product.
		/// </summary>
		public static float operator ^(Vector a, Vector b)
		{
			return a.m_x * b.m_x + a.m_y * b.m_y + a.m_z * b.m_z;
		}
	}
}

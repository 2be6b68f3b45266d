using System;

namespace SolriTo.Graphics.Math
{
	/// <summary>
	/// Axis aligned box; it is empty until the first point is added with Adjust.
	/// </summary>
	public class BoundingBox
	{
		Vector m_min = new Vector(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector m_max = new Vector(-float.MaxValue, -float.MaxValue, -float.MaxValue);

		public BoundingBox()
		{
		}

		public BoundingBox(Vector min, Vector max)
		{
			m_min.Set(min);
			m_max.Set(max);
		}

		public Vector Min
		{
			get { return m_min; }
		}

		public Vector Max
		{
			get { return m_max; }
		}

		public Vector Center
		{
			get { return (m_min + m_max) / 2.0f; }
		}

		/// <summary>
		/// Grows the box so that it holds the point.
		/// </summary>
		public void Adjust(Vector v)
		{
			m_min.Set(System.Math.Min(m_min.X, v.X), System.Math.Min(m_min.Y, v.Y), System.Math.Min(m_min.Z, v.Z));
			m_max.Set(System.Math.Max(m_max.X, v.X), System.Math.Max(m_max.Y, v.Y), System.Math.Max(m_max.Z, v.Z));
		}

		/// <summary>
		/// True when the two boxes overlap or touch.
		/// </summary>
		public bool Intersects(BoundingBox box)
		{
			return m_min.X <= box.m_max.X && box.m_min.X <= m_max.X &&
				m_min.Y <= box.m_max.Y && box.m_min.Y <= m_max.Y &&
				m_min.Z <= box.m_max.Z && box.m_min.Z <= m_max.Z;
		}
	}
}

using System;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Bone animation key: a time in seconds and a translation or Euler rotation.
	/// </summary>
	public class Keyframe
	{
		float m_time = 0.0f;
		Vector m_value = null;

		public Keyframe(float time, Vector value)
		{
			m_time = time;
			m_value = value;
		}

		public float Time
		{
			get { return m_time; }
		}

		public Vector Value
		{
			get { return m_value; }
		}
	}
}

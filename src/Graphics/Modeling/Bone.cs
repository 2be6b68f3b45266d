using System;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Skeleton bone: its rest pose relative to its parent and its animation keys, which are
	/// offsets from that rest pose.
	/// </summary>
	public class Bone
	{
		string m_name = "";
		int m_parent = -1;
		Keyframe[] m_positionKeys = null;
		Keyframe[] m_rotationKeys = null;
		Matrix m_relative = null;
		Matrix m_inverseAbsolute = null;
		Matrix m_absolute = null;
		Matrix m_final = null;
		Matrix m_skin = new Matrix();

		public Bone(string name, int parent, Vector position, Vector rotation, Keyframe[] positionKeys, Keyframe[] rotationKeys)
		{
			m_name = name;
			m_parent = parent;
			m_positionKeys = positionKeys;
			m_rotationKeys = rotationKeys;
			m_relative = Matrix.Translation3d(position.X, position.Y, position.Z) * Rotation(rotation);
		}

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Index of the parent bone in the model, -1 for a root bone.
		/// </summary>
		public int Parent
		{
			get { return m_parent; }
		}

		/// <summary>
		/// Time of the last key, in seconds.
		/// </summary>
		public float Duration
		{
			get
			{
				float duration = 0.0f;
				if (m_positionKeys.Length > 0)
					duration = m_positionKeys[m_positionKeys.Length - 1].Time;
				if (m_rotationKeys.Length > 0)
					duration = System.Math.Max(duration, m_rotationKeys[m_rotationKeys.Length - 1].Time);
				return duration;
			}
		}

		/// <summary>
		/// Current world-less transform of the bone: from bone space to model space.
		/// </summary>
		public Matrix Final
		{
			get { return m_final; }
		}

		/// <summary>
		/// Takes a vertex from its rest place in model space to its posed place in model space.
		/// </summary>
		public Matrix Skin
		{
			get { return m_skin; }
		}

		/// <summary>
		/// Euler angles in radians, applied X first, then Y, then Z.
		/// </summary>
		static Matrix Rotation(Vector angles)
		{
			return Matrix.RotationZ(angles.Z) * Matrix.RotationY(angles.Y) * Matrix.RotationX(angles.X);
		}

		/// <summary>
		/// Computes the rest pose; the parent is set up first.
		/// </summary>
		internal void Setup(Bone parent)
		{
			m_absolute = parent == null ? m_relative : parent.m_absolute * m_relative;
			m_inverseAbsolute = m_absolute.Invert();
			m_final = m_absolute;
		}

		/// <summary>
		/// Poses the bone at a time in seconds; the parent is posed first.
		/// </summary>
		internal void Pose(float time, Bone parent)
		{
			Vector position = Interpolate(m_positionKeys, time);
			Matrix local = m_relative * Matrix.Translation3d(position.X, position.Y, position.Z) * Rotation(Interpolate(m_rotationKeys, time));
			m_final = parent == null ? local : parent.m_final * local;
			m_skin = m_final * m_inverseAbsolute;
		}

		/// <summary>
		/// Linear interpolation between the two keys around the time; before the first key or
		/// after the last, that key's value.
		/// </summary>
		static Vector Interpolate(Keyframe[] keys, float time)
		{
			if (keys.Length == 0)
				return new Vector();
			if (time <= keys[0].Time)
				return keys[0].Value;

			for (int i = 1; i < keys.Length; i++)
			{
				if (time < keys[i].Time)
				{
					float f = (time - keys[i - 1].Time) / (keys[i].Time - keys[i - 1].Time);
					return keys[i - 1].Value + (keys[i].Value - keys[i - 1].Value) * f;
				}
			}
			return keys[keys.Length - 1].Value;
		}
	}
}

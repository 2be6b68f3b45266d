using System;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Animated model: meshes skinned on a skeleton, placed in the world by its position and its
	/// rotation (Euler angles in radians, the Y rotation applied before the X rotation).
	/// </summary>
	public class Model
	{
		Mesh[] m_meshes = null;
		Bone[] m_bones = null;
		Vector m_position = new Vector();
		Vector m_rotation = new Vector();
		float m_time = 0.0f;
		float m_duration = 0.0f;
		Matrix m_transform = new Matrix();
		// Transform of each bone's vertices to the world, index 0 for vertices without a bone
		Matrix[] m_skinTransforms = null;

		public Model(Mesh[] meshes, Bone[] bones)
		{
			m_meshes = meshes;
			m_bones = bones;
			m_skinTransforms = new Matrix[bones.Length + 1];

			foreach (Mesh mesh in meshes)
				mesh.Model = this;

			foreach (Bone bone in bones)
			{
				bone.Setup(bone.Parent < 0 ? null : bones[bone.Parent]);
				m_duration = System.Math.Max(m_duration, bone.Duration);
			}
		}

		public Vector Position
		{
			get { return m_position; }
		}

		public Vector Rotation
		{
			get { return m_rotation; }
		}

		/// <summary>
		/// Current animation time, in seconds.
		/// </summary>
		public float Time
		{
			get { return m_time; }
		}

		/// <summary>
		/// Time of the last animation key, in seconds.
		/// </summary>
		public float Duration
		{
			get { return m_duration; }
		}

		public Mesh[] Meshes
		{
			get { return m_meshes; }
		}

		/// <summary>
		/// World box of the meshes' current transformed vertices and of the pose that they move
		/// to, so that it holds the meshes' motion over a frame.
		/// </summary>
		public BoundingBox BoundingBox
		{
			get
			{
				BoundingBox box = new BoundingBox();
				foreach (Mesh mesh in m_meshes)
					foreach (Vertex vertex in mesh.Vertices)
					{
						box.Adjust(vertex.TransformedPosition);
						box.Adjust(mesh.GetPosedPosition(vertex));
					}
				return box;
			}
		}

		public void AdvanceToTime(float time)
		{
			AdvanceToTime(time, true);
		}

		/// <summary>
		/// Poses every bone at the time. The meshes' transformed vertices follow only when
		/// updateMeshes is true; otherwise each mesh updates them when needed.
		/// </summary>
		public void AdvanceToTime(float time, bool updateMeshes)
		{
			m_time = time;
			foreach (Bone bone in m_bones)
				bone.Pose(time, bone.Parent < 0 ? null : m_bones[bone.Parent]);

			if (updateMeshes)
				UpdateModelTransform();
			else
				UpdateTransforms();
		}

		/// <summary>
		/// Places the model at its position and rotation, and its meshes' vertices with it.
		/// </summary>
		public void UpdateModelTransform()
		{
			UpdateTransforms();
			foreach (Mesh mesh in m_meshes)
				mesh.UpdateTransformedVertices();
		}

		void UpdateTransforms()
		{
			m_transform = Matrix.Translation3d(m_position.X, m_position.Y, m_position.Z) *
				Matrix.RotationX(m_rotation.X) * Matrix.RotationY(m_rotation.Y) * Matrix.RotationZ(m_rotation.Z);

			m_skinTransforms[0] = m_transform;
			for (int i = 0; i < m_bones.Length; i++)
				m_skinTransforms[i + 1] = m_transform * m_bones[i].Skin;
		}

		internal Matrix GetSkinTransform(int bone)
		{
			return m_skinTransforms[bone + 1];
		}

		/// <summary>
		/// World transform of a bone in its current pose: from bone space to the world.
		/// </summary>
		public Matrix GetBoneTransform(int bone)
		{
			return m_transform * m_bones[bone].Final;
		}

		public Mesh FindMesh(string name)
		{
			foreach (Mesh mesh in m_meshes)
				if (mesh.Name == name)
					return mesh;
			return null;
		}
	}
}

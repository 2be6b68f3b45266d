using System;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Group of triangles sharing one material. Its vertices keep their rest positions; the
	/// transformed ones are the world positions of the model's current pose.
	/// </summary>
	public class Mesh
	{
		string m_name = "";
		Vertex[] m_vertices = null;
		Vector[] m_normals = null;
		Vector[] m_transformedNormals = null;
		int[] m_normalBones = null;
		Triangle[] m_triangles = null;
		Material m_material = null;
		Matrix m_textureTransform = new Matrix();
		Model m_model = null;

		public Mesh(string name, Vertex[] vertices, Vector[] normals, Triangle[] triangles)
		{
			m_name = name;
			m_vertices = vertices;
			m_normals = normals;
			m_triangles = triangles;

			// A normal follows the bone of the vertex it is used with.
			m_normalBones = new int[normals.Length];
			m_transformedNormals = new Vector[normals.Length];
			for (int i = 0; i < normals.Length; i++)
				m_transformedNormals[i] = new Vector(normals[i].X, normals[i].Y, normals[i].Z);
			foreach (Triangle triangle in triangles)
				for (int i = 0; i < 3; i++)
					m_normalBones[triangle.Normals[i]] = vertices[triangle.Vertices[i]].Bone;
		}

		public string Name
		{
			get { return m_name; }
		}

		public Vertex[] Vertices
		{
			get { return m_vertices; }
		}

		/// <summary>
		/// World normals of the current pose, indexed by the triangles' normal indices.
		/// </summary>
		public Vector[] TransformedNormals
		{
			get { return m_transformedNormals; }
		}

		public Triangle[] Triangles
		{
			get { return m_triangles; }
		}

		public Material Material
		{
			get { return m_material; }
			internal set { m_material = value; }
		}

		/// <summary>
		/// Applied to the texture coordinates by UpdateTextureCoordinates; identity until set.
		/// </summary>
		public Matrix TextureTransform
		{
			set { m_textureTransform = value; }
		}

		internal Model Model
		{
			set { m_model = value; }
		}

		/// <summary>
		/// Moves the vertices and normals to the model's current pose and place in the world.
		/// </summary>
		public void UpdateTransformedVertices()
		{
			foreach (Vertex vertex in m_vertices)
				vertex.TransformedPosition.Set(GetPosedPosition(vertex));
			for (int i = 0; i < m_normals.Length; i++)
				m_transformedNormals[i].Set(m_model.GetSkinTransform(m_normalBones[i]).TransformNormal(m_normals[i]));
		}

		/// <summary>
		/// World corners of a triangle in the current pose.
		/// </summary>
		public Vector[] GetTransformedPoints(Triangle triangle)
		{
			Vector[] points = new Vector[3];
			for (int i = 0; i < 3; i++)
				points[i] = m_vertices[triangle.Vertices[i]].TransformedPosition;
			return points;
		}

		/// <summary>
		/// World corners of a triangle in the model's current pose, which the transformed
		/// vertices take at their next update.
		/// </summary>
		public Vector[] GetPosedPoints(Triangle triangle)
		{
			Vector[] points = new Vector[3];
			for (int i = 0; i < 3; i++)
				points[i] = GetPosedPosition(m_vertices[triangle.Vertices[i]]);
			return points;
		}

		/// <summary>
		/// World position of the vertex in the model's current pose.
		/// </summary>
		internal Vector GetPosedPosition(Vertex vertex)
		{
			return m_model.GetSkinTransform(vertex.Bone).Transform(vertex.Position);
		}

		public void UpdateTextureCoordinates()
		{
			foreach (Vertex vertex in m_vertices)
				vertex.TransformedTextureCoordinates.Set(m_textureTransform.Transform(vertex.TextureCoordinates));
		}
	}
}

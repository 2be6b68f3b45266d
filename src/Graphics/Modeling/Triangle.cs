using System;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Triangle of a mesh: three vertex indices and the normal index of each corner.
	/// </summary>
	public class Triangle
	{
		int[] m_vertices = null;
		int[] m_normals = null;

		public Triangle(int[] vertices, int[] normals)
		{
			m_vertices = vertices;
			m_normals = normals;
		}

		public int[] Vertices
		{
			get { return m_vertices; }
		}

		public int[] Normals
		{
			get { return m_normals; }
		}
	}
}

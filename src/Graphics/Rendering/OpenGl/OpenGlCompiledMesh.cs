using System;
using SolriTo.Graphics.Modeling;

namespace SolriTo.Graphics.Rendering.OpenGl
{
	/// <summary>
	/// Mesh with its material's texture loaded in OpenGL (0 for none).
	/// </summary>
	public class OpenGlCompiledMesh : ICompiledMesh
	{
		Mesh m_mesh = null;
		int m_texture = 0;

		public OpenGlCompiledMesh(Mesh mesh, int texture)
		{
			m_mesh = mesh;
			m_texture = texture;
		}

		public Mesh Mesh
		{
			get { return m_mesh; }
		}

		public int Texture
		{
			get { return m_texture; }
		}
	}
}

using System;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Mesh vertex: its rest position in model space, its bone (-1 for none), and the world
	/// position and texture coordinates of the current pose.
	/// </summary>
	public class Vertex
	{
		Vector m_position = null;
		Vector m_textureCoordinates = null;
		int m_bone = -1;
		Vector m_transformedPosition = new Vector();
		Vector m_transformedTextureCoordinates = new Vector();

		public Vertex(Vector position, Vector textureCoordinates, int bone)
		{
			m_position = position;
			m_textureCoordinates = textureCoordinates;
			m_bone = bone;
			m_transformedPosition.Set(position);
			m_transformedTextureCoordinates.Set(textureCoordinates);
		}

		public Vector Position
		{
			get { return m_position; }
		}

		public Vector TextureCoordinates
		{
			get { return m_textureCoordinates; }
		}

		public int Bone
		{
			get { return m_bone; }
		}

		public Vector TransformedPosition
		{
			get { return m_transformedPosition; }
		}

		public Vector TransformedTextureCoordinates
		{
			get { return m_transformedTextureCoordinates; }
		}
	}
}

using System;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Surface of a mesh: RGBA colors, shininess and the texture file name (empty for none).
	/// </summary>
	public class Material
	{
		float[] m_ambient = null;
		float[] m_diffuse = null;
		float[] m_specular = null;
		float[] m_emissive = null;
		float m_shininess = 0.0f;
		string m_textureFile = "";

		public Material(float[] ambient, float[] diffuse, float[] specular, float[] emissive, float shininess, string textureFile)
		{
			m_ambient = ambient;
			m_diffuse = diffuse;
			m_specular = specular;
			m_emissive = emissive;
			m_shininess = shininess;
			m_textureFile = textureFile;
		}

		public float[] Ambient
		{
			get { return m_ambient; }
		}

		/// <summary>
		/// Diffuse color; its alpha, Diffuse[3], is the material's transparency.
		/// </summary>
		public float[] Diffuse
		{
			get { return m_diffuse; }
		}

		public float[] Specular
		{
			get { return m_specular; }
		}

		public float[] Emissive
		{
			get { return m_emissive; }
		}

		public float Shininess
		{
			get { return m_shininess; }
		}

		public string TextureFile
		{
			get { return m_textureFile; }
		}
	}
}

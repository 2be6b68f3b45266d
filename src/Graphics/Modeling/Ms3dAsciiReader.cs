using System;
using System.IO;
using System.Collections;
using System.Globalization;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.Modeling
{
	/// <summary>
	/// Reads the MilkShape 3D ASCII format: meshes, materials and bones with their animation
	/// keys. Key times are frame numbers, turned into seconds at FRAMES_PER_SECOND.
	/// </summary>
	public class Ms3dAsciiReader
	{
		const float FRAMES_PER_SECOND = 30.0f;

		static Ms3dAsciiReader m_instance = null;

		StreamReader m_reader = null;

		Ms3dAsciiReader()
		{
		}

		public static Ms3dAsciiReader GetInstance()
		{
			if (m_instance == null)
				m_instance = new Ms3dAsciiReader();
			return m_instance;
		}

		/// <summary>
		/// Loads a model file and poses it at time 0.
		/// </summary>
		public Model ReadFile(string path)
		{
			ArrayList meshes = new ArrayList();
			ArrayList materialIndices = new ArrayList();
			Material[] materials = new Material[0];
			Bone[] bones = new Bone[0];

			using (m_reader = new StreamReader(path))
			{
				string line;
				// The comment sections that close the file are not read.
				while ((line = ReadLine()) != null && line.IndexOf("Comments:") < 0)
				{
					if (line.StartsWith("Meshes:"))
					{
						int count = ParseCount(line);
						for (int i = 0; i < count; i++)
							meshes.Add(ReadMesh(materialIndices));
					}
					else if (line.StartsWith("Materials:"))
					{
						materials = new Material[ParseCount(line)];
						for (int i = 0; i < materials.Length; i++)
							materials[i] = ReadMaterial();
					}
					else if (line.StartsWith("Bones:"))
					{
						bones = new Bone[ParseCount(line)];
						for (int i = 0; i < bones.Length; i++)
							bones[i] = ReadBone(bones, i);
					}
				}
			}

			Mesh[] meshArray = (Mesh[])meshes.ToArray(typeof(Mesh));
			for (int i = 0; i < meshArray.Length; i++)
			{
				// A mesh without a material gets a plain white one.
				int materialIndex = (int)materialIndices[i];
				meshArray[i].Material = materialIndex < 0 ? new Material(Color(1), Color(1), Color(0), Color(0), 0, "") : materials[materialIndex];
			}

			Model model = new Model(meshArray, bones);
			model.AdvanceToTime(0.0f);
			return model;
		}

		/// <summary>
		/// Reads a mesh; its material is set once the materials, which come after the meshes,
		/// are read.
		/// </summary>
		Mesh ReadMesh(ArrayList materialIndices)
		{
			string[] header = Split(ReadLine());
			materialIndices.Add(int.Parse(header[header.Length - 1]));

			Vertex[] vertices = new Vertex[ParseCount(ReadLine())];
			for (int i = 0; i < vertices.Length; i++)
			{
				float[] v = ParseFloats(ReadLine());
				vertices[i] = new Vertex(new Vector(v[1], v[2], v[3]), new Vector(v[4], v[5], 0), (int)v[6]);
			}

			Vector[] normals = new Vector[ParseCount(ReadLine())];
			for (int i = 0; i < normals.Length; i++)
				normals[i] = ParseVector(ParseFloats(ReadLine()), 0);

			Triangle[] triangles = new Triangle[ParseCount(ReadLine())];
			for (int i = 0; i < triangles.Length; i++)
			{
				float[] t = ParseFloats(ReadLine());
				triangles[i] = new Triangle(new int[] { (int)t[1], (int)t[2], (int)t[3] }, new int[] { (int)t[4], (int)t[5], (int)t[6] });
			}

			return new Mesh(header[0], vertices, normals, triangles);
		}

		Material ReadMaterial()
		{
			// Name, not used
			ReadLine();
			float[] ambient = ParseFloats(ReadLine());
			float[] diffuse = ParseFloats(ReadLine());
			float[] specular = ParseFloats(ReadLine());
			float[] emissive = ParseFloats(ReadLine());
			float shininess = ParseFloats(ReadLine())[0];
			// The transparency is the diffuse alpha.
			diffuse[3] = ParseFloats(ReadLine())[0];
			string texture = Split(ReadLine())[0];
			// Alpha map, not used
			ReadLine();
			return new Material(ambient, diffuse, specular, emissive, shininess, texture);
		}

		Bone ReadBone(Bone[] bones, int index)
		{
			string name = Split(ReadLine())[0];
			string parentName = Split(ReadLine())[0];
			// Parents come before their children.
			int parent = -1;
			for (int i = 0; i < index; i++)
				if (bones[i].Name == parentName)
					parent = i;

			float[] rest = ParseFloats(ReadLine());
			Keyframe[] positionKeys = ReadKeys();
			Keyframe[] rotationKeys = ReadKeys();
			return new Bone(name, parent, ParseVector(rest, 1), ParseVector(rest, 4), positionKeys, rotationKeys);
		}

		Keyframe[] ReadKeys()
		{
			Keyframe[] keys = new Keyframe[ParseCount(ReadLine())];
			for (int i = 0; i < keys.Length; i++)
			{
				float[] key = ParseFloats(ReadLine());
				keys[i] = new Keyframe((key[0] - 1.0f) / FRAMES_PER_SECOND, ParseVector(key, 1));
			}
			return keys;
		}

		/// <summary>
		/// Next line that is neither blank nor a // comment, trimmed; null at the end.
		/// </summary>
		string ReadLine()
		{
			string line;
			while ((line = m_reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length > 0 && !line.StartsWith("//"))
					return line;
			}
			return null;
		}

		/// <summary>
		/// Splits a line into its words; a quoted name is one word, without its quotes.
		/// </summary>
		static string[] Split(string line)
		{
			ArrayList words = new ArrayList();
			if (line.StartsWith("\""))
			{
				int end = line.IndexOf('"', 1);
				words.Add(line.Substring(1, end - 1));
				line = line.Substring(end + 1);
			}
			words.AddRange(line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			return (string[])words.ToArray(typeof(string));
		}

		static float[] ParseFloats(string line)
		{
			string[] words = Split(line);
			float[] values = new float[words.Length];
			for (int i = 0; i < words.Length; i++)
				values[i] = float.Parse(words[i], CultureInfo.InvariantCulture);
			return values;
		}

		static Vector ParseVector(float[] values, int start)
		{
			return new Vector(values[start], values[start + 1], values[start + 2]);
		}

		/// <summary>
		/// The count after a "Name:" label, or alone on its line.
		/// </summary>
		static int ParseCount(string line)
		{
			return int.Parse(line.Substring(line.IndexOf(':') + 1).Trim());
		}

		static float[] Color(float value)
		{
			return new float[] { value, value, value, 1.0f };
		}
	}
}

using System;
using System.Collections;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.SpatialIndex
{
	/// <summary>
	/// Spatial index of world triangles (each a Vector[3]), queried with a box.
	/// </summary>
	public class Octree
	{
		const int MAX_DEPTH = 3;
		const int MAX_TRIANGLES = 8;

		OctreeNode m_root = null;

		public Octree(ArrayList triangles)
		{
			BoundingBox box = new BoundingBox();
			foreach (Vector[] triangle in triangles)
				foreach (Vector point in triangle)
					box.Adjust(point);
			m_root = new OctreeNode(box, triangles, MAX_DEPTH, MAX_TRIANGLES);
		}

		public OctreeNode Root
		{
			get { return m_root; }
		}

		/// <summary>
		/// The triangles near the box.
		/// </summary>
		public ArrayList Query(BoundingBox box)
		{
			ArrayList result = new ArrayList();
			m_root.Query(box, result);
			return result;
		}
	}
}

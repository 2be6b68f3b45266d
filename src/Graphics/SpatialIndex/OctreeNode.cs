using System;
using System.Collections;
using SolriTo.Graphics.Math;

namespace SolriTo.Graphics.SpatialIndex
{
	/// <summary>
	/// Octree cell: either eight child cells or, on a leaf, the triangles that touch it.
	/// </summary>
	public class OctreeNode
	{
		BoundingBox m_box = null;
		OctreeNode[] m_childNodes = null;
		ArrayList m_triangles = new ArrayList();

		/// <summary>
		/// Builds the cell from the triangles (each a Vector[3]) that touch its box, splitting it
		/// while it holds more than maxTriangles and depth is left.
		/// </summary>
		public OctreeNode(BoundingBox box, ArrayList triangles, int depth, int maxTriangles)
		{
			m_box = box;
			foreach (Vector[] triangle in triangles)
			{
				BoundingBox triangleBox = new BoundingBox();
				foreach (Vector point in triangle)
					triangleBox.Adjust(point);
				if (box.Intersects(triangleBox))
					m_triangles.Add(triangle);
			}

			if (depth > 0 && m_triangles.Count > maxTriangles)
			{
				Vector center = box.Center;
				m_childNodes = new OctreeNode[8];
				for (int i = 0; i < 8; i++)
				{
					Vector min = new Vector((i & 1) == 0 ? box.Min.X : center.X, (i & 2) == 0 ? box.Min.Y : center.Y, (i & 4) == 0 ? box.Min.Z : center.Z);
					Vector max = new Vector((i & 1) == 0 ? center.X : box.Max.X, (i & 2) == 0 ? center.Y : box.Max.Y, (i & 4) == 0 ? center.Z : box.Max.Z);
					m_childNodes[i] = new OctreeNode(new BoundingBox(min, max), m_triangles, depth - 1, maxTriangles);
				}
				m_triangles = null;
			}
		}

		public BoundingBox BoundingBox
		{
			get { return m_box; }
		}

		/// <summary>
		/// The eight children, or null on a leaf.
		/// </summary>
		public OctreeNode[] ChildNodes
		{
			get { return m_childNodes; }
		}

		/// <summary>
		/// Adds the triangles of the leaves that the box touches; a triangle in several leaves
		/// is added once for each.
		/// </summary>
		public void Query(BoundingBox box, ArrayList result)
		{
			if (!m_box.Intersects(box))
				return;

			if (m_childNodes == null)
				result.AddRange(m_triangles);
			else
				foreach (OctreeNode node in m_childNodes)
					node.Query(box, result);
		}
	}
}

using System;
using SolriTo.Graphics.Modeling;

namespace SolriTo.Graphics.Rendering
{
	/// <summary>
	/// Mesh made ready for drawing by a render device.
	/// </summary>
	public interface ICompiledMesh
	{
		Mesh Mesh
		{
			get;
		}
	}
}

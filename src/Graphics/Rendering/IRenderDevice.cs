using System;
using System.Drawing;
using System.Windows.Forms;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;

namespace SolriTo.Graphics.Rendering
{
	/// <summary>
	/// Draws on a form's window: meshes in 3D, then text and debug lines.
	/// </summary>
	public interface IRenderDevice
	{
		/// <summary>
		/// Binds the device to the form's window; in full screen the display takes the size.
		/// </summary>
		void Initialize(Form form, int width, int height, int bpp, bool fullscreen);

		void Resize(int width, int height);

		/// <summary>
		/// Folder where the materials' textures are read.
		/// </summary>
		string TexturePath
		{
			set;
		}

		void Uninitialize();

		ICompiledMesh CompileMesh(Mesh mesh);

		void FreeCompiledMesh(ICompiledMesh mesh);

		/// <summary>
		/// Draws the mesh in its current pose.
		/// </summary>
		void DrawCompiledMesh(ICompiledMesh mesh);

		void SetLight(int index, Vector position, float[] ambient, float[] diffuse, float[] specular);

		void RemoveLight(int index);

		void SetPerspectiveProjection(float fieldOfView, float near, float far);

		void SetView(float eyeX, float eyeY, float eyeZ, float atX, float atY, float atZ, float upX, float upY, float upZ);

		/// <summary>
		/// 2D drawing in pixels of the window, (0, 0) at the top left.
		/// </summary>
		void SetOrthogonalProjection();

		/// <summary>
		/// Draws text with \n line breaks; (x, y) is the left end of the first line's baseline.
		/// </summary>
		void DrawText(string text, string fontName, Color color, float size, int x, int y);

		void DebugDrawBox(BoundingBox box);

		void DebugDrawLine(Vector from, Vector to);

		void Clear(Color color);

		void SwapBuffers();
	}
}

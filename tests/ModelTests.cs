using System;
using System.IO;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;
using SolriTo.PinballEngine;
using Xunit;

namespace SolriTo.PinballDemo.Tests
{
	public class ModelTests
	{
		static string Folder(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
		}

		static Model Read(string file)
		{
			return Ms3dAsciiReader.GetInstance().ReadFile(Path.Combine(Folder("Models"), file));
		}

		static void AssertNear(Vector expected, Vector actual, float tolerance)
		{
			Assert.InRange((actual - expected).Length, 0.0f, tolerance);
		}

		[Fact]
		public void EveryModelFileLoadsWithItsMeshesMaterialsAndAnimation()
		{
			string[] files = Directory.GetFiles(Folder("Models"));
			Assert.Equal(9, files.Length);
			foreach (string file in files)
			{
				Model model = Read(Path.GetFileName(file));
				foreach (Mesh mesh in model.Meshes)
				{
					Assert.NotEmpty(mesh.Triangles);
					Assert.Equal(4, mesh.Material.Diffuse.Length);
					if (mesh.Material.TextureFile != "")
						Assert.True(File.Exists(Path.Combine(Folder("Textures"), mesh.Material.TextureFile)));
				}
				bool still = file.EndsWith("Pinball.txt") || file.EndsWith("Ball.txt");
				Assert.Equal(still, model.Duration == 0.0f);
			}
			Assert.NotNull(Read("FlipperLeft.txt").FindMesh("Collision"));
			Assert.NotNull(Read("Plunger.txt").FindMesh("Collision"));
		}

		[Fact]
		public void APosedModelTurnsYBeforeXAndItsBoneTransformInverts()
		{
			// SideBumper04 turned by (slope, 0.43) faces the normal that the game gives it.
			Model bumper = Read("SideBumper.txt");
			bumper.Rotation.Set(0.061086524f, 0.43f, 0);
			bumper.UpdateModelTransform();
			Vector front = bumper.Meshes[0].TransformedNormals[1];
			AssertNear(new Vector(0.416f, -0.025f, 0.908f), front, 0.05f);

			Model plunger = Read("Plunger.txt");
			plunger.Position.Set(36, 19.7f, 64);
			plunger.Rotation.Set(0.061086524f, 0, 0);
			plunger.AdvanceToTime(0);
			Vector rest = plunger.Meshes[0].Vertices[0].TransformedPosition;
			Vector start = new Vector(rest.X, rest.Y, rest.Z);
			plunger.AdvanceToTime(plunger.Duration / 2);
			Assert.InRange(rest.Z - start.Z, 2.4f, 2.6f);

			Matrix bone = plunger.GetBoneTransform(0);
			Vector point = new Vector(1, 2, 3);
			AssertNear(point, bone.Invert().Transform(bone.Transform(point)), 0.0001f);
		}

		[Fact]
		public void ALightWithoutIntervalShowsItsStateSteadily()
		{
			Light light = new Light(new Pinball(), "Light", Path.Combine(Folder("Models"), "Light.txt"), new Vector(), new Vector(), 0, 0, true);
			light.PreFrameUpdate(5);
			Assert.Equal(light.Model.Duration, light.Model.Time);
			light.On = false;
			Assert.Equal(0.0f, light.Model.Time);
		}
	}
}

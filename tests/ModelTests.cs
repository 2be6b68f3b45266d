/*
 * Checks two model-level behaviours without a form: the rotation order UpdateModelTransform
 * applies, and a Light built with no interval, both from model files beside the test binaries.
 */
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
			// Resolved against the base directory, so it works whatever the current directory is.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
		}

		static Model Read(string file)
		{
			return Ms3dAsciiReader.GetInstance().ReadFile(Path.Combine(Folder("Models"), file));
		}

		[Fact]
		public void AModelTurnsYBeforeX()
		{
			// The side bumper's front normal (0, 0, 1), turned by Y 1, then by X 0.5
			Model bumper = Read("SideBumper.txt");
			// Turning (0, 0, 1) by Y 1 gives (0.8415, 0, 0.5403); turning that by X 0.5 gives y =
			// -0.5403 × 0.4794 = -0.2590 and z = 0.5403 × 0.8776 = 0.4742.
			bumper.Rotation.Set(0.5f, 1.0f, 0);
			bumper.UpdateModelTransform();
			Vector front = bumper.Meshes[0].TransformedNormals[1];
			Assert.InRange((front - new Vector(0.8415f, -0.2590f, 0.4742f)).Length, 0.0f, 0.001f);
		}

		[Fact]
		public void ALightWithoutIntervalShowsItsStateSteadily()
		{
			Light light = new Light(new Pinball(), "Light", Path.Combine(Folder("Models"), "Light.txt"), new Vector(), new Vector(), 0, 0, true);
			light.PreFrameUpdate(5);
			Assert.Equal(light.Model.Duration, light.Model.Time);
			// Switching off moves the model to time 0 at once, with no update between.
			light.On = false;
			Assert.Equal(0.0f, light.Model.Time);
		}
	}
}

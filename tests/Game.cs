using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Audio.OpenAL;
using SolriTo.Graphics;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Rendering;
using SolriTo.PinballDemo;
using SolriTo.PinballEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolriTo.PinballDemo.Tests
{
	/// <summary>
	/// A PinballForm as Main builds it, driven through its own key handlers and redraw path,
	/// read through its private fields.
	/// </summary>
	class Game : IDisposable
	{
		const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		// A frame at 60 fps
		public const float FRAME = 1.0f / 60.0f;

		public PinballForm Form;

		public Game()
		{
			// As Main does: the resources are found beside the exe.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			Form = new PinballForm();
		}

		public static Game Started()
		{
			Game game = new Game();
			game.Key(Keys.Enter);
			return game;
		}

		public object this[string field]
		{
			get { return typeof(PinballForm).GetField(field, FLAGS).GetValue(Form); }
			set { typeof(PinballForm).GetField(field, FLAGS).SetValue(Form, value); }
		}

		public Pinball Pinball
		{
			get { return (Pinball)this["m_pinball"]; }
		}

		public ulong Score
		{
			get { return (ulong)this["m_score"]; }
		}

		public void Down(Keys key)
		{
			Call(typeof(Control), "OnKeyDown", new KeyEventArgs(key));
		}

		public void Up(Keys key)
		{
			Call(typeof(Control), "OnKeyUp", new KeyEventArgs(key));
		}

		public void Key(Keys key)
		{
			Down(key);
			Up(key);
		}

		/// <summary>
		/// Runs one of the form's private methods, e.g. RedrawScene.
		/// </summary>
		public void Call(string method)
		{
			Call(typeof(PinballForm), method);
		}

		/// <summary>
		/// Plays the engine in steps of 5 ms, stopping early when until (if any) holds.
		/// </summary>
		public float Run(float seconds, Predicate<Pinball> until)
		{
			return Run(seconds, 0.005f, until);
		}

		/// <summary>
		/// Plays the engine in frames of step seconds, stopping early when until (if any) holds.
		/// </summary>
		public float Run(float seconds, float step, Predicate<Pinball> until)
		{
			float time = 0.0f;
			for (; time < seconds && (until == null || !until(Pinball)); time += step)
				Pinball.Update(step);
			return time;
		}

		/// <summary>
		/// Draws a frame as RedrawScene does, but keeps it in the back buffer to be read.
		/// </summary>
		public void Draw()
		{
			((IRenderDevice)this["m_device"]).Clear(System.Drawing.Color.Black);
			Call((bool)this["m_menu"] ? "RedrawMenu" : "RedrawPinball");
		}

		public Ball Spawn()
		{
			((SpawnPoint)Pinball["Spawn01"]).Spawn();
			return Pinball.Balls[0];
		}

		/// <summary>
		/// Spawns a ball and puts it on the table at (x, z), resting on the floor, with a velocity.
		/// </summary>
		public Ball Place(float x, float z, Vector velocity)
		{
			Ball ball = Spawn();
			ball.Position.Set(x, Floor(z) + 1.36f, z);
			ball.Velocity = velocity;
			return ball;
		}

		/// <summary>
		/// Height of the table's floor at z.
		/// </summary>
		public static float Floor(float z)
		{
			return 20.2f - 0.0612f * z;
		}

		/// <summary>
		/// The loaded sounds: name to OpenAL source.
		/// </summary>
		public static Hashtable Sounds
		{
			get { return (Hashtable)typeof(SoundPlayer).GetField("m_sources", FLAGS).GetValue(SoundPlayer.GetInstance()); }
		}

		public static ALSourceState SoundState(string name)
		{
			return AL.GetSourceState((int)Sounds[name]);
		}

		void Call(Type type, string method, params object[] arguments)
		{
			type.GetMethod(method, FLAGS).Invoke(Form, arguments);
		}

		public void Dispose()
		{
			if (!Form.IsDisposed)
				Form.Dispose();
		}
	}
}

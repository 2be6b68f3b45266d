using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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

		public void Redraw()
		{
			Call(typeof(PinballForm), "RedrawScene");
		}

		/// <summary>
		/// Plays the engine in steps of 5 ms, stopping early when until (if any) holds.
		/// </summary>
		public float Run(float seconds, Predicate<Pinball> until)
		{
			float time = 0.0f;
			for (; time < seconds && (until == null || !until(Pinball)); time += 0.005f)
				Pinball.Update(0.005f);
			return time;
		}

		public Ball Spawn()
		{
			((SpawnPoint)Pinball["Spawn01"]).Spawn();
			return Pinball.Balls[0];
		}

		void Call(Type type, string method, params object[] arguments)
		{
			type.GetMethod(method, FLAGS).Invoke(Form, arguments);
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}
}

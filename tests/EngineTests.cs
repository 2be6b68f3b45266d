using System;
using System.Windows.Forms;
using SolriTo.Graphics.Math;
using SolriTo.PinballDemo;
using SolriTo.PinballEngine;
using Xunit;

namespace SolriTo.PinballDemo.Tests
{
	public class EngineTests
	{
		[Fact]
		public void Probe()
		{
			using (Game game = Game.Started())
			{
				Ball ball = game.Spawn();
				for (int i = 0; i < 40; i++)
				{
					game.Run(0.1f, null);
					Console.WriteLine("{0} {1} {2}  v {3} {4} {5}", ball.Position.X, ball.Position.Y, ball.Position.Z, ball.Velocity.X, ball.Velocity.Y, ball.Velocity.Z);
				}
			}
		}
	}
}

using System;
using System.IO;
using System.Windows.Forms;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;
using SolriTo.PinballEngine;
using Xunit;

namespace SolriTo.PinballDemo.Tests
{
	/// <summary>
	/// The ball on the table that Enter builds: its physics and what each item does to it.
	/// </summary>
	public class TableTests
	{
		[Fact]
		public void ABallDroppedInTheFieldRollsIntoTheDrainWithoutFallingThrough()
		{
			using (Game game = Game.Started())
			{
				Random random = new Random(7);
				for (int i = 0; i < 10; i++)
				{
					game["m_balls"] = 5;
					float z = random.Next(-40, 20);
					game.Place(random.Next(-30, 28), z, new Vector(random.Next(-50, 50), 0, random.Next(-50, 50))).Position.Y += 3;
					float lowest = 100;
					game.Run(60, delegate(Pinball pinball)
					{
						foreach (Ball ball in pinball.Balls)
							lowest = Math.Min(lowest, ball.Position.Y - Game.Floor(ball.Position.Z));
						return pinball.Balls.Count == 0;
					});
					Assert.Empty(game.Pinball.Balls);
					Assert.Equal(4, game["m_balls"]);
					Assert.True(lowest > 1.34f);
				}
			}
		}

		[Fact]
		public void ABallAtRestNeverSinksAndAWallBouncesASlowHit()
		{
			using (Game game = Game.Started())
			{
				// On the floor against the plunger's face
				Ball ball = game.Spawn();
				game.Run(3, Game.FRAME, null);
				Assert.InRange(ball.Position.Z, 60.0f, 62.5f);
				Assert.InRange(ball.Position.Y - Game.Floor(ball.Position.Z), 1.35f, 1.36f);
				Assert.True(ball.Velocity.Length < 0.01f);

				// Slower than the floor's rest speed, yet the wall turns it back at half its speed
				game.Pinball.Balls.RemoveAt(0);
				ball = game.Place(-31, -30, new Vector(-40, 0, 0));
				game.Run(0.3f, Game.FRAME, null);
				Assert.InRange(ball.Velocity.X, 18.0f, 21.0f);

				// Held in the corner of a raised flipper, between it, the floor and a guide wall
				game.Down(Keys.Z);
				game.Pinball.Balls.RemoveAt(0);
				ball = game.Place(-20, 30, new Vector());
				game.Run(10, 0.005f, null);
				Assert.InRange(ball.Position.Z, 38.0f, 39.0f);
				Assert.InRange(ball.Position.Y - Game.Floor(ball.Position.Z), 1.35f, 1.36f);
			}
		}

		[Fact]
		public void BumpersPushTheBallAwayAtTheirPowerAndAnimate()
		{
			using (Game game = Game.Started())
			{
				// Round: radially, from its sphere's center
				Bumper bumper = (Bumper)game.Pinball["Bumper03"];
				Ball ball = game.Place(-4, 7.884f, new Vector(40, 0, 0));
				game.Run(0.06f, null);
				Assert.Equal(35000UL, game.Score);
				Assert.InRange(ball.Velocity.Length, 49.0f, 51.0f);
				Assert.True(ball.Velocity.X < -45);
				Assert.True(bumper.Model.Time > 0);
				game.Run(0.5f, null);
				Assert.Equal(0.0f, bumper.Model.Time);

				// Side: along its normal
				game.Pinball.Balls.RemoveAt(0);
				ball = game.Place(-22, -11.2f, new Vector(-40, 0, 0));
				game.Run(0.1f, null);
				Assert.Equal(70000UL, game.Score);
				Assert.InRange(ball.Velocity.X, 49.0f, 50.1f);
			}
		}

		[Fact]
		public void KickersThrowTheBallAtOnceOrAfterTheirDelay()
		{
			using (Game game = Game.Started())
			{
				Ball ball = game.Place(20, -33, new Vector(40, 0, 0));
				game.Run(0.1f, null);
				Assert.Equal(1025000UL, game.Score);
				Assert.InRange(ball.Velocity.X, -100.5f, -99.5f);
				Assert.InRange(ball.Velocity.Z, -50.5f, -49.0f);

				// Kicker01 holds the ball 2 s, then throws it up; its roof turns it to the field.
				game.Pinball.Balls.RemoveAt(0);
				ball = game.Place(-27, -43.693f, new Vector(-30, 0, 0));
				game.Run(1.9f, null);
				Assert.Equal(1050000UL, game.Score);
				Assert.InRange(ball.Position.X, -31.2f, -31.1f);
				game.Run(0.2f, null);
				Assert.Equal(2050000UL, game.Score);
				game.Run(0.5f, null);
				Assert.True(ball.Position.X > -28);
			}
		}

		[Fact]
		public void ASwitchLetsBallsThroughAndScoresOnceAFrame()
		{
			using (Game game = Game.Started())
			{
				// Just above the floor, so that only the switch could change their course
				Ball first = game.Place(2.5f, -25, new Vector(0, 0, -300));
				first.Position.Y += 0.5f;
				Ball second = new Ball();
				second.Radius = 1.35f;
				second.Model = Ms3dAsciiReader.GetInstance().ReadFile(Path.Combine("Models", "Ball.txt"));
				second.Position.Set(2.5f, first.Position.Y, -31);
				second.Velocity = new Vector(0, 0, 300);
				game.Pinball.Balls.Add(second);
				game.Pinball.Update(0.01f);
				Assert.Equal(30000UL, game.Score);
				Assert.Equal(-300.0f, first.Velocity.Z);
				Assert.Equal(300.0f, second.Velocity.Z);
			}
		}

		[Fact]
		public void LightsToggleEverySecondAfterTheirDelay()
		{
			using (Game game = Game.Started())
			{
				Model light = game.Pinball["Light01"].Model, last = game.Pinball["Light03"].Model;
				game.Run(0.99f, null);
				Assert.Equal(0.0f, last.Time);
				game.Run(0.02f, null);
				Assert.Equal(last.Duration, last.Time);
				game.Run(0.48f, null);
				Assert.Equal(0.0f, light.Time);
				game.Run(0.02f, null);
				Assert.Equal(light.Duration, light.Time);
				game.Run(1, null);
				Assert.Equal(0.0f, light.Time);
			}
		}

		[Fact]
		public void TheDrainStopsTheBallAndRemovesItAfterTheFrame()
		{
			using (Game game = Game.Started())
			{
				int hits = 0;
				Ball ball = game.Place(-2, 48, new Vector(0, 0, 40));
				// At the hit the ball is stopped, still in play.
				((KillPoint)game.Pinball["Kill01"]).Hit += delegate
				{
					hits++;
					Assert.Equal(0.0f, ball.Velocity.Length);
					Assert.Equal(1, game.Pinball.Balls.Count);
				};
				game.Run(1, Game.FRAME, delegate(Pinball pinball) { return hits > 0; });
				game.Run(0.1f, Game.FRAME, null);
				Assert.Empty(game.Pinball.Balls);
				Assert.Equal(1, hits);
				Assert.Equal(125000UL, game.Score);
				Assert.Equal(4, game["m_balls"]);
			}
		}
	}
}

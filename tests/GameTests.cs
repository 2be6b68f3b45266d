/*
 * Plays the game end to end through the Game helper: each test builds a PinballForm, drives it
 * with key presses, engine steps and redraw calls, then checks its private fields, OpenAL source
 * states and pixels read back from the OpenGL back buffer. CountPixels reads only what Draw or
 * RedrawScene has put in the back buffer. Parallel runs are turned off for the assembly, so each
 * test has the form, the SoundPlayer instance and the current directory to itself.
 */
using System;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Audio.OpenAL;
using OpenTK.Graphics.OpenGL;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;
using SolriTo.PinballEngine;
using Xunit;

namespace SolriTo.PinballDemo.Tests
{
	/// <summary>
	/// What the game does, played through PinballForm's keys and redraw path.
	/// </summary>
	public class GameTests
	{
		/// <summary>
		/// Pixels near the color in a rectangle of the frame drawn so far (not yet shown).
		/// </summary>
		static int CountPixels(int x, int y, int width, int height, int red, int green, int blue)
		{
			// Three bytes per pixel, since the read below asks for RGB as unsigned bytes; a 300 by
			// 40 rectangle takes 36000 bytes.
			byte[] pixels = new byte[width * height * 3];
			GL.ReadBuffer(ReadBufferMode.Back);
			// OpenGL counts rows from the bottom, so the top-left y of the 600-pixel-high window
			// is flipped: y 225 with height 40 starts reading at row 600 - 225 - 40 = 335.
			GL.ReadPixels(x, 600 - y - height, width, height, PixelFormat.Rgb, PixelType.UnsignedByte, pixels);
			int count = 0;
			// Stepping by 3 lands on each pixel's red byte; a pixel counts when its summed channel
			// differences stay under 60, so (240, 150, 10) against (255, 165, 0) gives 15 + 15 +
			// 10 = 40 and counts.
			for (int i = 0; i < pixels.Length; i += 3)
				if (Math.Abs(pixels[i] - red) + Math.Abs(pixels[i + 1] - green) + Math.Abs(pixels[i + 2] - blue) < 60)
					count++;
			return count;
		}

		[Fact]
		public void StartShowsTheAnimatedMenuWithItsTextAndMusic()
		{
			// A new Game without Enter, so the form is still on its opening menu.
			using (Game game = new Game())
			{
				Assert.True((bool)game["m_menu"]);
				Assert.Equal(ALSourceState.Playing, Game.SoundState("Intro"));
				Model menu = (Model)game["m_menuAnimation"];
				float time = menu.Time;
				// The sleep puts real time between the two redraws, and the menu model's Time must
				// have moved on across them.
				game.Call("RedrawScene");
				System.Threading.Thread.Sleep(50);
				game.Call("RedrawScene");
				Assert.True(menu.Time > time);

				// Draw leaves the frame in the back buffer, so the pixel counts below read this
				// menu frame.
				game.Draw();
				Assert.Equal(ErrorCode.NoError, GL.GetError());
				// Orange instructions, red HIGH SCORE line
				Assert.True(CountPixels(160, 225, 300, 40, 255, 165, 0) > 100);
				Assert.True(CountPixels(279, 515, 250, 30, 255, 0, 0) > 100);
			}
		}

		[Fact]
		public void EnterStartsAGameOnTheWholeTable()
		{
			using (Game game = Game.Started())
			{
				Assert.False((bool)game["m_menu"]);
				int[] counts = new int[8];
				Type[] types = { typeof(Bumper), typeof(Plunger), typeof(Flipper), typeof(SpawnPoint), typeof(KillPoint), typeof(Light), typeof(Switch), typeof(Kicker) };
				// Each item's exact type indexes the counts; any other type makes IndexOf return
				// -1, and the array access throws.
				foreach (PinballItem item in game.Pinball.Items)
					counts[Array.IndexOf(types, item.GetType())]++;
				Assert.Equal(new int[] { 23, 1, 2, 1, 2, 6, 3, 3 }, counts);
				Assert.Equal(21, Game.Sounds.Count);
				Assert.Equal(ALSourceState.Playing, Game.SoundState("Start"));
				Assert.Equal(0UL, game.Score);
				Assert.Equal(5, game["m_balls"]);
				// A redraw right after the start still leaves the table empty; the first ball only
				// comes after three seconds of play.
				game.Call("RedrawScene");
				Assert.Empty(game.Pinball.Balls);
			}
		}

		[Fact]
		public void AnEmptyTableSpawnsABallAfterThreeSeconds()
		{
			using (Game game = Game.Started())
			{
				// With the default 5 ms step the returned time is a multiple of 0.005 up to float
				// rounding, so the ball must appear within four steps after 3 s.
				Assert.InRange(game.Run(10, delegate(Pinball pinball) { return pinball.Balls.Count > 0; }), 3.0f, 3.02f);
				Ball ball = game.Pinball.Balls[0];
				// The spawn is the only event so far, and the score is already 25000.
				Assert.Equal(25000UL, game.Score);
				Assert.Equal(ALSourceState.Playing, Game.SoundState("Spawn"));
				Assert.True(((System.Collections.Hashtable)game["m_meshes"]).ContainsKey(ball.Model.Meshes[0]));
				Assert.Equal(1.35f, ball.Radius);
				Assert.InRange(ball.Position.Z, 38.0f, 38.5f);
			}
		}

		[Fact]
		public void SpaceHeldPullsThePlungerAndReleaseShootsTheBallUpTheLane()
		{
			using (Game game = Game.Started())
			{
				// A short hold: the face, faster than the ball's radius a frame, carries the ball
				// up the lane and is never left inside it.
				Ball ball = game.Spawn();
				// Three seconds of frames let the ball settle against the plunger; restZ is that
				// resting depth.
				game.Run(3, Game.FRAME, null);
				float restZ = ball.Position.Z;
				game.Down(Keys.Space);
				game.Run(0.35f, Game.FRAME, null);
				game.Up(Keys.Space);
				// One frame after release the ball must already move up the table, toward negative
				// Z.
				game.Run(Game.FRAME, Game.FRAME, null);
				Assert.True(ball.Velocity.Z < -50);
				float deepest = 0;
				// The predicate never stops the run; it only records the largest Z seen, showing
				// the ball never went back past its rest.
				game.Run(1, Game.FRAME, delegate { deepest = Math.Max(deepest, ball.Position.Z); return false; });
				Assert.True(deepest < restZ + 0.05f);

				// A full hold
				game.Pinball.Balls.RemoveAt(0);
				ball = game.Spawn();
				game.Run(3, Game.FRAME, null);
				Plunger plunger = (Plunger)game.Pinball["Plunger01"];
				game.Down(Keys.Space);
				game.Run(1.2f, Game.FRAME, null);
				// After 1.2 s the plunger animation sits exactly at its end, so a longer hold
				// gives no deeper pull.
				Assert.Equal(plunger.Model.Duration, plunger.Model.Time);
				Assert.True(ball.Position.Z > restZ + 3);

				game.Up(Keys.Space);
				// Checked at the release itself, before any frame runs.
				Assert.Equal(51000UL, game.Score);
				game.Run(Game.FRAME, Game.FRAME, null);
				Assert.True(ball.Velocity.Z < -150);
				game.Run(0.3f, Game.FRAME, null);
				// After 0.3 s the ball has left the lane, past Z -10.
				Assert.True(ball.Position.Z < -10);
			}
		}

		[Fact]
		public void FlipperKeysSwingTheFlippersAndAMovingFlipperShootsTheBall()
		{
			using (Game game = Game.Started())
			{
				// Flipper01 answers Z and Flipper02 answers M, as the key presses below show.
				Flipper left = (Flipper)game.Pinball["Flipper01"], right = (Flipper)game.Pinball["Flipper02"];
				Ball ball = game.Place(-12, 36, new Vector());
				// tip is read once and checked again later, so it must be the vector the model
				// updates in place as the flipper swings.
				Vector tip = left.Model.FindMesh("Collision").Vertices[1].TransformedPosition;
				float restZ = tip.Z;
				// 0.6 s lets the ball placed at (-12, 36) reach the flipper before Z is pressed.
				game.Run(0.6f, Game.FRAME, null);
				game.Down(Keys.Z);
				game.Run(0.03f, Game.FRAME, null);
				// Off along the contact normal at power 150, up the table
				Assert.InRange(ball.Velocity.Length, 145.0f, 155.0f);
				Assert.True(ball.Velocity.Z < -100);
				game.Run(0.1f, Game.FRAME, null);
				// After 0.1 s more the swing is at its end; releasing Z then brings it back to 0
				// within 0.2 s.
				Assert.Equal(left.Model.Duration, left.Model.Time);
				Assert.True(tip.Z < restZ - 5);
				game.Up(Keys.Z);
				game.Run(0.2f, Game.FRAME, null);
				Assert.Equal(0.0f, left.Model.Time);

				// A raised flipper standing still is a wall: the ball only bounces.
				game.Down(Keys.M);
				game.Run(0.2f, Game.FRAME, null);
				Assert.Equal(right.Model.Duration, right.Model.Time);
				int hits = 0;
				// hits counts the flipper's Hit event; a raised flipper at rest must not raise it.
				right.Hit += delegate { hits++; };
				game.Pinball.Balls.RemoveAt(0);
				// Moving down the table at 60, into the raised right flipper.
				ball = game.Place(6, 30, new Vector(0, 0, 60));
				game.Run(0.14f, Game.FRAME, null);
				Assert.Equal(0, hits);
				Assert.True(ball.Velocity.Z < 0);
				Assert.True(ball.Velocity.Length < 60);
			}
		}

		[Fact]
		public void SuicideAndABallBelowTheTableLoseTheBall()
		{
			using (Game game = Game.Started())
			{
				game.Spawn();
				game.Key(Keys.S);
				Assert.Empty(game.Pinball.Balls);
				// S drops the ball and takes one from the count; a second S with no ball on the
				// table changes nothing.
				Assert.Equal(4, game["m_balls"]);
				game.Key(Keys.S);
				Assert.Equal(4, game["m_balls"]);

				// The ball is put below the table, and one RedrawScene is enough for the form to
				// drop it and count it lost.
				game.Spawn().Position.Y = -51;
				game.Call("RedrawScene");
				Assert.Empty(game.Pinball.Balls);
				Assert.Equal(3, game["m_balls"]);
				Assert.Equal(ALSourceState.Playing, Game.SoundState("Bug"));
			}
		}

		[Fact]
		public void GameOverAfterTheFifthBallReturnsToTheMenuWithTheHighScore()
		{
			using (Game game = Game.Started())
			{
				// Five spawns, each ended by S, use up all five balls; the menu must stay off
				// until the last.
				for (int i = 0; i < 5; i++)
				{
					Assert.False((bool)game["m_menu"]);
					game.Spawn();
					game.Key(Keys.S);
				}
				Assert.True((bool)game["m_menu"]);
				// Five spawns at 25000 each give 125000, kept as the high score.
				Assert.Equal(125000UL, game["m_highScore"]);
				// Back on the menu only two sources stay loaded, against 21 during a game.
				Assert.Equal(2, Game.Sounds.Count);
				Assert.Equal(ALSourceState.Playing, Game.SoundState("Intro"));
				game.Call("RedrawScene");
				Assert.Null(game["m_pinball"]);

				// A new game resets the score but keeps the high score.
				game.Key(Keys.Enter);
				Assert.Equal(0UL, game.Score);
				Assert.Equal(125000UL, game["m_highScore"]);
			}
		}

		[Fact]
		public void EscapeQuitsAndClosingFreesTheDeviceAndTheSounds()
		{
			using (Game game = new Game())
			{
				// Mono's Application.Exit closes the form, which disposes it, then disposes it
				// again; that second Dispose finds no device and throws, as its message loop logs.
				try
				{
					// The key runs through reflection, so an exception in the handler arrives
					// wrapped in TargetInvocationException; if nothing throws, the checks below
					// still run.
					game.Key(Keys.Escape);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Assert.IsType<NullReferenceException>(e.InnerException);
					Assert.Contains("FreeRenderDevice", e.InnerException.StackTrace);
				}
				Assert.True(game.Form.IsDisposed);
				Assert.Null(game["m_device"]);
				Assert.Empty(Game.Sounds);
			}
		}

		[Fact]
		public void VChangesTheCameraAndF11F12DrawTheDebugLinesOverTheGame()
		{
			using (Game game = Game.Started())
			{
				// Each view is read back through the light, which the device places through it.
				Ball ball = game.Place(0, 0, new Vector(0, 0, 60));
				// Each pass draws, then predicts where the light at (100, 100, 100) lands in eye
				// space; OpenGL stores a light's position through the modelview matrix current
				// when it is set, so it gives away the camera.
				for (int i = 0; i < 3; i++)
				{
					game.Draw();
					Assert.Equal(ErrorCode.NoError, GL.GetError());
					Vector p = ball.Position;
					Vector[] eyes = { new Vector(p.X / 2, 65, p.Z / 2 + 30), new Vector(5, 95, 120), p + new Vector(0, 1, 0) };
					// The third view looks along the ball's horizontal velocity, here (0, 0, 60),
					// so the target lies 60 units further down Z.
					Vector at = i == 2 ? p + new Vector(ball.Velocity.X, 0, ball.Velocity.Z) : p;
					Vector4 expected = Vector4.Transform(new Vector4(100, 100, 100, 1), Matrix4.LookAt(eyes[i].X, eyes[i].Y, eyes[i].Z, at.X, at.Y, at.Z, 0, 1, 0));
					float[] light = new float[4];
					GL.GetLight(LightName.Light0, LightParameter.Position, light);
					Assert.InRange((new Vector4(light[0], light[1], light[2], light[3]) - expected).Length, 0.0f, 0.01f);
					game.Key(Keys.V);
				}

				// The HUD line, then white debug lines: the velocity, then the octree boxes
				Assert.True(CountPixels(10, 0, 340, 22, 255, 165, 0) > 50);
				// The white count before any debug lines, as the baseline.
				int white = CountPixels(0, 0, 800, 600, 255, 255, 255);
				game.Key(Keys.F12);
				game.Draw();
				// F12 adds the velocity line, so there must be more white than before.
				int velocity = CountPixels(0, 0, 800, 600, 255, 255, 255);
				Assert.True(velocity > white);

				game.Key(Keys.F11);
				game.Draw();
				// F11 adds the octree boxes, at least 1000 more white pixels on top of the
				// velocity line.
				Assert.True(CountPixels(0, 0, 800, 600, 255, 255, 255) > velocity + 1000);
			}
		}

		[Fact]
		public void TheBallsTextureFollowsItsPosition()
		{
			using (Game game = Game.Started())
			{
				Ball ball = game.Place(0, 0, new Vector());
				Vertex vertex = ball.Model.Meshes[0].Vertices[0];
				game.Call("RedrawScene");
				// The offset the form adds to the ball's texture coordinates for its place on the
				// table.
				Vector start = vertex.TransformedTextureCoordinates - vertex.TextureCoordinates;
				// At X 0 the offset is (0 + 35) / 70 = 0.5; at Z 0 it is (0 - 63) / 109, about
				// -0.578.
				Assert.Equal((ball.Position.X + 35) / 70, start.X, 4);
				Assert.Equal((ball.Position.Z - 63) / 109, start.Y, 4);
				// Moving 7 in X and 10.9 in Z shifts the offset by 7 / 70 = 0.1 and 10.9 / 109 =
				// 0.1.
				ball.Position.Set(ball.Position + new Vector(7, 0, 10.9f));
				game.Call("RedrawScene");
				Vector moved = vertex.TransformedTextureCoordinates - vertex.TextureCoordinates - start;
				Assert.Equal(0.1f, moved.X, 2);
				Assert.Equal(0.1f, moved.Y, 2);
			}
		}
	}
}

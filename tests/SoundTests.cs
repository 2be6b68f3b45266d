using System;
using System.IO;
using System.Threading;
using OpenTK.Audio.OpenAL;
using SolriTo.Graphics;
using Xunit;

namespace SolriTo.PinballDemo.Tests
{
	public class SoundTests
	{
		[Fact]
		public void ASoundPlaysOnceOrLoopsUntilStoppedAndFreeingForgetsIt()
		{
			SoundPlayer player = SoundPlayer.GetInstance();
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds");
			player.LoadSound(Path.Combine(folder, "Kill1.mp3"), "Once");
			player.LoadSound(Path.Combine(folder, "Intro.mp3"), "Loop");
			player.PlaySound("Once");
			player.PlaySound("Loop", true);
			Assert.Equal(ALSourceState.Playing, Game.SoundState("Once"));

			// The sounds last 0.1 s.
			Thread.Sleep(500);
			Assert.Equal(ALSourceState.Stopped, Game.SoundState("Once"));
			Assert.Equal(ALSourceState.Playing, Game.SoundState("Loop"));
			player.StopAllSounds();
			Assert.Equal(ALSourceState.Stopped, Game.SoundState("Loop"));

			player.FreeAllSounds();
			Assert.Empty(Game.Sounds);
		}
	}
}

/*
 * Loads Intro.mp3 as "Loop" into the shared SoundPlayer and checks that a looping source keeps
 * playing past its length, then stops.
 */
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
		public void ALoopingSoundPlaysUntilStopped()
		{
			SoundPlayer player = SoundPlayer.GetInstance();
			player.LoadSound(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Sounds", "Intro.mp3")), "Loop");
			player.PlaySound("Loop", true);

			// The sound lasts 0.1 s.
			Thread.Sleep(500);
			// Half a second is five times the sound's length, so Playing shows it looped.
			Assert.Equal(ALSourceState.Playing, Game.SoundState("Loop"));
			player.StopAllSounds();
			Assert.Equal(ALSourceState.Stopped, Game.SoundState("Loop"));
			player.FreeAllSounds();
		}
	}
}

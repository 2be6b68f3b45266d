using System;
using System.IO;
using System.Collections;
using NLayer;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;

namespace SolriTo.Graphics
{
	/// <summary>
	/// Plays sounds by name through OpenAL. Each sound is decoded whole when loaded and keeps
	/// its own source, so playing it again starts it over.
	/// </summary>
	public class SoundPlayer
	{
		static SoundPlayer m_instance = null;

		AudioContext m_context = null;
		// Name to its source, and name to its buffer
		Hashtable m_sources = new Hashtable();
		Hashtable m_buffers = new Hashtable();

		SoundPlayer()
		{
			m_context = new AudioContext();
		}

		public static SoundPlayer GetInstance()
		{
			if (m_instance == null)
				m_instance = new SoundPlayer();
			return m_instance;
		}

		/// <summary>
		/// Decodes an mp3 file into 16 bit samples and keeps it under the name.
		/// </summary>
		public void LoadSound(string path, string name)
		{
			MemoryStream samples = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(samples);
			int sampleRate, channels;
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				MpegFile file = new MpegFile(stream);
				sampleRate = file.SampleRate;
				channels = file.Channels;
				float[] buffer = new float[4096];
				int count;
				while ((count = file.ReadSamples(buffer, 0, buffer.Length)) > 0)
					for (int i = 0; i < count; i++)
						writer.Write((short)(System.Math.Max(-1.0f, System.Math.Min(1.0f, buffer[i])) * short.MaxValue));
			}

			byte[] data = samples.ToArray();
			int bufferId = AL.GenBuffer();
			AL.BufferData(bufferId, channels == 2 ? ALFormat.Stereo16 : ALFormat.Mono16, data, data.Length, sampleRate);
			int source = AL.GenSource();
			AL.Source(source, ALSourcei.Buffer, bufferId);
			m_sources[name] = source;
			m_buffers[name] = bufferId;
		}

		public void PlaySound(string name)
		{
			PlaySound(name, false);
		}

		/// <summary>
		/// Plays the sound from its start, over and over when loop is true.
		/// </summary>
		public void PlaySound(string name, bool loop)
		{
			int source = (int)m_sources[name];
			AL.Source(source, ALSourceb.Looping, loop);
			AL.SourcePlay(source);
		}

		public void StopAllSounds()
		{
			foreach (int source in m_sources.Values)
				AL.SourceStop(source);
		}

		/// <summary>
		/// Deletes every sound; they must be loaded again to be played.
		/// </summary>
		public void FreeAllSounds()
		{
			foreach (int source in m_sources.Values)
				AL.DeleteSource(source);
			foreach (int buffer in m_buffers.Values)
				AL.DeleteBuffer(buffer);
			m_sources.Clear();
			m_buffers.Clear();
		}
	}
}

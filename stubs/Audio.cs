// Stand-in for UnityEngine's AudioSource/AudioClip: silent; a played sound prints "SOUND <object>: <clip> (vol v)"
// and the source plays for the clip's length / pitch
using System;
using System.Globalization;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float _length;

		public float length { get { return _length; } }
		// a silent named placeholder clip of lengthSamples / frequency seconds
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, _length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] double end, oneShotEnd, paused = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying { get { return paused < 0 && (Engine.time < end || Engine.time < oneShotEnd); } }

		double Length(AudioClip c) { return loop && c == clip ? double.PositiveInfinity : c.length / Math.Abs((double)pitch); }

		bool Sound(AudioClip c, float vol)
		{
			if (c == null || !isActiveAndEnabled) return false;
			Engine.Out.WriteLine("SOUND " + name + ": " + c.name + " (vol " + vol.ToString("0.00", CultureInfo.InvariantCulture) + ")");
			return true;
		}

		public void Play()
		{
			if (!Sound(clip, volume)) return;
			paused = -1;
			end = Engine.time + Length(clip);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (Sound(clip, volume * volumeScale)) oneShotEnd = Math.Max(oneShotEnd, Engine.time + clip.length / Math.Abs((double)pitch));
		}
		public void Stop() { end = oneShotEnd = 0; paused = -1; }
		// the remaining time is kept while paused
		public void Pause() { if (isPlaying) paused = Engine.time; }
		public void UnPause()
		{
			if (paused < 0) return;
			end += Engine.time - paused;
			oneShotEnd += Engine.time - paused;
			paused = -1;
		}
	}
}

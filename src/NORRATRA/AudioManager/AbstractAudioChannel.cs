using System.Collections.Generic;
using UnityEngine;

namespace NORRATRA.AudioManager
{
	/// <summary>
	/// Base of the channels. Setting volume stores it and hands it to OnVolumeChange, so the
	/// channel can pass it on to its sources.
	/// </summary>
	public abstract class AbstractAudioChannel
	{
		protected List<AudioSource> sources = new List<AudioSource>();
		private float _volume;

		public float volume {
			get{ return _volume; }
			set{
				_volume = value;
				OnVolumeChange(value);
			}
		}

		public abstract void OnVolumeChange(float newVol);

		public abstract AudioSource Play(AudioClip clip, float fadeTime = 0);

		public abstract void StopAll();

		public abstract AudioSource Reserve();

		public abstract void Return(AudioSource src);

		public abstract void Remove(AudioSource src);

		public abstract void Attach(AudioSource src);

		protected abstract AudioSource GetSource();
	}
}

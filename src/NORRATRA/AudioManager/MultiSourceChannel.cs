using System.Collections.Generic;
using UnityEngine;

namespace NORRATRA.AudioManager
{
	/// <summary>
	/// The pool grows on demand. A new source is made whenever every pooled one is playing, and
	/// none are ever destroyed.
	/// </summary>
	public class MultiSourceChannel : AbstractAudioChannel
	{
		protected List<AudioSource> reservedSource = new List<AudioSource>();

		public MultiSourceChannel(float vol = 1f){
			this.volume = vol;
		}

		public override void OnVolumeChange(float newVol)
		{
			// Idle sources are skipped because Play sets their volume again. Reserved ones are
			// always updated since their owner may start them at any time.
			sources.ForEach(src => {if(src.isPlaying)src.volume = newVol;});
			reservedSource.ForEach(src => {src.volume = newVol;});
		}

		public override AudioSource Play(AudioClip clip, float fadeTime = 0)
		{
			//Return null if clip is null
			if(clip == null) return null;
	
			//Grab the source
			AudioSource src = GetSource();

			//Setup AudioSource to play
			src.clip = clip;
			src.Play();

			//Fade in
			if(fadeTime > 0)
			{
				src.volume = 0;
				// The fade targets the channel volume at call time, so a volume change during the
				// fade is overwritten when the tween ends.
				LeanTween.value(AudioManager.Instance.gameObject, (value) => src.volume = value, 0, this.volume, fadeTime);
			}
			else
			{
				src.volume = volume;
			}

			return src;
		}

		public override void StopAll()
		{
			//Stop all
			sources.ForEach(src =>{if(src.isPlaying)src.Stop();});
		}

		public override AudioSource Reserve()
		{
			//Pull from source
			AudioSource src = GetSource();
			// GetSource may have just added this source to the pool. Removing it keeps it out of
			// reuse.
			sources.Remove(src);

			//Add to reserved
			reservedSource.Add(src);

			//Set its volume
			src.volume = this.volume;

			return src;
		}

		public override void Return(AudioSource src)
		{
			//Stop playing
			src.Stop();

			//Remove
			reservedSource.Remove(src);

			//Add
			sources.Add(src);
		}

		/// <summary>
		/// Drops the source from both lists without stopping or destroying it.
		/// </summary>
		public override void Remove(AudioSource src)
		{
			reservedSource.Remove(src);
			sources.Remove(src);
		}

		public override void Attach(AudioSource src)
		{
			src.volume = this.volume;
			reservedSource.Add(src);
		}

		protected override AudioSource GetSource()
		{
			//Find a source that is not playing
			AudioSource source = sources.Find((obj) => !obj.isPlaying);
			
			if(source == null)
			{
				//If no source found, create a new one.
				source = AudioManager.Instance.GetAudioSource();
				sources.Add(source);
			}

			//Return the source
			return source;
		}

	}
}

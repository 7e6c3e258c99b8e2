using UnityEngine;

namespace NORRATRA.AudioManager
{
	/// <summary>
	/// activeSource is the one heard. The second source takes the next clip so the two can
	/// crossfade.
	/// </summary>
	public class SingleSourceChannel : AbstractAudioChannel
	{
		public AudioSource activeSource;
		private bool isLooping;

		public SingleSourceChannel(bool isLooping, float vol = 1f){
			this.volume = vol;
			this.isLooping = isLooping;
		}

		public override void OnVolumeChange(float newVol)
		{
			sources.ForEach(src => {if(src.isPlaying) src.volume = newVol;});
		}

		public override AudioSource Play(AudioClip clip, float fadeTime = 0)
		{
			//Return null if clip is null
			if(clip == null) return null;

			//Ignore if clip is already playing
			if(activeSource != null && activeSource.clip == clip){
				Debug.Log("Cannot play the same clip");
				return null;
			}
	
			//Grab the next source
			AudioSource src = GetSource();

			src.volume = this.volume; 
			src.clip = clip;
			src.loop = isLooping;
			src.Play();

			//Fade In  and out
			if(fadeTime > 0 && !isLooping){
				// activeSource is swapped only when the fade-in completes, in the frame the fade-out
				// ends too, and another Play may swap it first, so both hold the outgoing source itself.
				AudioSource outgoing = activeSource;
				LeanTween.value(AudioManager.Instance.gameObject, (value) => src.volume = value, 0, this.volume, fadeTime).setOnComplete(()=>{
					//stop player
					if(outgoing != null) outgoing.Stop();
					//set as the new source
					activeSource = src;
				});

				//Fade out and stop activesrc
				if(activeSource != null){
					LeanTween.value(AudioManager.Instance.gameObject, (value) => outgoing.volume = value, this.volume, 0, fadeTime);
				}
			}
			else{
				if(activeSource != null)
					activeSource.Stop();
				activeSource = src;
			}
			
			return src;
		}

		public override void StopAll()
		{
			sources.ForEach(src => {if(src.isPlaying) src.Stop();});
		}

		public override AudioSource Reserve()
		{
			Debug.LogWarning("Cannot reserve single source channel");
			return null;
		}

		public override void Return(AudioSource src)
		{
			Debug.LogWarning("Cannot return to single source channel");
		}

		public override void Remove(AudioSource src)
		{
			Debug.LogWarning("Cannot remove source from single source channel");
			return;
		}
		public override void Attach(AudioSource src)
		{
			Debug.LogWarning("Cannot attach to single source channel");
			return;
		}

		protected override AudioSource GetSource()
		{
			//Add more AudioSources if they're not enough
			while(sources.Count < 2){
				sources.Add(AudioManager.Instance.GetAudioSource());
			}

			//Find the next audio source to play
			AudioSource src = sources.Find((obj) => obj != activeSource);

			return src;
		}
	}
}

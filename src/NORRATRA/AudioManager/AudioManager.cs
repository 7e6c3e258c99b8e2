/*
 * Routes sound requests from anywhere in the game to channel objects built from a ScriptableObject
 * asset. Awake turns the asset's channel list into channels keyed by channel enum and its clip
 * list into a clip table keyed by clip enum, so the asset's order must line up with the enum
 * values. The static methods resolve an enum to its channel, then let that channel pick and play
 * an AudioSource. 2D calls set spatialBlend to 0, while 3D calls set it to 1 and move the source
 * to a world position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORRATRA.AudioManager{
	public class AudioManager : MonoBehaviour
	{
		private const string prefabLocation = "AudioManager";	

		private static AudioManager _instance;
		/// <summary>
		/// Lazily loads the AudioManager prefab from Resources on first access, so static calls
		/// work even with no instance in the scene; the copy is kept across scene loads.
		/// </summary>
		public static AudioManager Instance {
			get{
				if(_instance == null)
				{
					//Instantiate
					GameObject pf = Instantiate(Resources.Load(prefabLocation) as GameObject);
					//Dont destroy
					DontDestroyOnLoad(pf);
					//Get Component
					_instance = pf.GetComponent<AudioManager>();
				}
				return _instance;
			}
			private set{}
		}

		public AudioClipsScriptableObject clipScriptableObj;
		private List<GameObject> Sound3DPool;
		private Dictionary<AudioChannel_Enum, AbstractAudioChannel> channelsDictionary = new Dictionary<AudioChannel_Enum, AbstractAudioChannel>();
		private Dictionary<AudioClip_Enum, SingleAudioClip> clipsDictionary = new Dictionary<AudioClip_Enum, SingleAudioClip>();
		
		/// <summary>
		/// Channel keys are offset by one, so asset entry 0 becomes channel enum value 1, while
		/// clip keys use the raw index; Dictionary.Add throws if a key repeats.
		/// </summary>
		void Awake(){
			//Setup Instance
			if(_instance == null){
				_instance = this;
			}

			//Setup Channels using scriptable obj info
			for(int i = 0; i < clipScriptableObj.channelList.Count; i++){
				//Add to dict
				channelsDictionary.Add((AudioChannel_Enum)(i+1), createChannel(clipScriptableObj.channelList[i].type));
				Debug.Log("ADDED: " + ((AudioChannel_Enum)(i+1)));
			}

			//Setup clips using scriptable obj info
			for(int i = 0; i < clipScriptableObj.clipList.Count; i++){
				//Add to dict
				clipsDictionary.Add((AudioClip_Enum)i, clipScriptableObj.clipList[i]);
			}
		}

		void Start(){
			// Lowers background music to 0.35 of full volume, which needs the channel dictionary
			// that Awake has already built.
			SetChannelVolume(AudioChannel_Enum.BGM, .35f);
		}


		/// <summary>
		/// Returns null when the enum has no clip, when its channel is missing, or when the channel
		/// declines to play, such as a single-source channel asked to replay its current clip.
		/// </summary>
		public static AudioSource Play(AudioClip_Enum clipEnum, float fadeTime = 0f){
			AudioManager m = Instance;
			SingleAudioClip clip = null;
			AudioSource src = null;
			if(m.clipsDictionary.TryGetValue(clipEnum, out clip)){
				src = AudioManager.Play(clip.clip, clip.channel, fadeTime);
				if(src != null)
					src.spatialBlend = 0;
			}
			else{
				Debug.LogError("[Audio Manager] Invalid clip - " + clipEnum.ToString() + " (Build ScriptableObj Clip Enum file)"); 
			}
			return src;
		}

		public static AudioSource Play(AudioClip clip, AudioChannel_Enum c, float fadeTime = 0f){
			AudioSource src = null;
			AbstractAudioChannel channel = Instance.getChannel(c);
			if(channel != null){
				src = channel.Play(clip, fadeTime);
				if(src != null)
					src.spatialBlend = 0;
			}
			else{
				Debug.LogError("[Audio Manager] Invalid channel - " + c.ToString() + " (Build ScriptableObj Channel Enum file)"); 
			}

			return src;				
		}

		/// <summary>
		/// Uses the clip's own channel to get the source, then places that source at worldPos with
		/// full 3D blending.
		/// </summary>
		public static AudioSource Play3D(AudioClip_Enum clipEnum, Vector3 worldPos, float fadeTime = 0f){
			AudioManager m = Instance;
			SingleAudioClip clip = null;
			AudioSource src = null;
			if(m.clipsDictionary.TryGetValue(clipEnum, out clip)){
				AbstractAudioChannel channel = Instance.getChannel(clip.channel);
				src = channel.Play(clip.clip, fadeTime);
				if(src != null){
					src.spatialBlend = 1;
					src.transform.position = worldPos;
				}
			}
			return src;
		}

		public static AudioSource Play3D(AudioClip clip, AudioChannel_Enum c, Vector3 worldPos, float fadeTime = 0f){
			AudioManager m = Instance;

			AudioSource src = null;
			AbstractAudioChannel channel = m.getChannel(c);
			if(channel != null){
				src = channel.Play(clip, fadeTime);
				if(src != null){
					src.spatialBlend = 1;
					src.transform.position = worldPos;
				}
			}

			return src;	
		}

		/// <summary>
		/// Takes a source out of the channel's free pool for the caller to hold until ReturnSrc;
		/// single-source channels refuse and this returns null.
		/// </summary>
		public static AudioSource ReserveSrc(AudioChannel_Enum _channel)
		{
			AbstractAudioChannel ac = Instance.getChannel(_channel);
			
			AudioSource src = null;
			if(ac != null){
				src = ac.Reserve();
				if(src != null){
					src.volume = ac.volume;
					src.spatialBlend = 0;
				}
			}
			
			return src;
		}

		public static void ReturnSrc(AudioSource _src, AudioChannel_Enum _channel)
		{
			AbstractAudioChannel ac = Instance.getChannel(_channel);
			
			if(ac != null){
				ac.Return(_src);
			}
		}

		/// <summary>
		/// Adopts a source made by the caller into the channel's reserved set, so later volume
		/// changes reach it; a null source is ignored.
		/// </summary>
		public static void AttachSrc(AudioSource _src, AudioChannel_Enum _channel){
			AbstractAudioChannel ac = Instance.getChannel(_channel);
			
			if(ac != null && _src != null){
				ac.Attach(_src);
			}
		}

		public static void RemoveSrc(AudioSource _src, AudioChannel_Enum _channel){
			AbstractAudioChannel c = Instance.getChannel(_channel);
			
			if(c != null){
				c.Remove(_src);
			}
		}

		public static AudioClip GetClip(AudioClip_Enum clipEnum){
			SingleAudioClip clip = null;
			if(Instance.clipsDictionary.TryGetValue(clipEnum, out clip))
					return clip.clip;
			return null;
		}

		//Returns the channel volume
		public static float GetChannelVolume(AudioChannel_Enum c){
			return Instance.getChannel(c).volume;
		}

		//Sets the channel volume to volume
		public static void SetChannelVolume(AudioChannel_Enum c, float volume){
			Instance.getChannel(c).volume = volume;
		}

		/// <summary>
		/// Looks up through Instance rather than this, and logs an error and returns null when the
		/// enum has no channel.
		/// </summary>
		private AbstractAudioChannel getChannel(AudioChannel_Enum c){
			AudioManager am = Instance; 
			AbstractAudioChannel c2 = null;
			if(am.channelsDictionary.TryGetValue(c, out c2)){
				return c2;
			}
			else{
				Debug.LogError("[AudioManager] Channel not found - " + c.ToString());
				return null;
			}
		}

		/// <summary>
		/// Maps the asset's channel type to a channel object; a type not matched by any case yields
		/// null.
		/// </summary>
		private AbstractAudioChannel createChannel(AudioChannelType type){
			AbstractAudioChannel c = null;
			switch(type){
				case AudioChannelType.SINGLE_SOURCE_LOOP:
					c = new SingleSourceChannel(true);	
					break;
				case AudioChannelType.SINGLE_SOURCE_NO_LOOP:
					c = new SingleSourceChannel(false);	
					break;
				case AudioChannelType.MULTI_SOURCE:
					c = new MultiSourceChannel();
					break;
			}
			return c;
		}

		/// <summary>
		/// Creates a new child GameObject carrying an AudioSource; channels call this when no
		/// pooled source is free, so sources accumulate under the manager.
		/// </summary>
		public AudioSource GetAudioSource(){
			GameObject go = new GameObject("AudioSource");
			go.transform.SetParent(this.transform);
			AudioSource src = go.AddComponent<AudioSource>();
			return src;
		}
	}
}

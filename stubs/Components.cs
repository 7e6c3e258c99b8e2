// Stand-in for the Unity engine (stubs/): not Unity. The plain components that src/ uses, with the
// Unity UI Image and TextMeshPro's text. Nothing is drawn; an AudioSource's Play writes the clip's
// name to standard output (the speakers).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float spatialBlend;
        bool playing;
        float startTime;

        public bool isPlaying => playing && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => playing = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class Animator : Component
    {
        // Every trigger set, for the host to read.
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        [SerializeField] float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}

// Stand-in for the Unity engine (not Unity's code): sound as plain data. An AudioSource plays for its clip's
// length (scaled by pitch); a clip holds silent samples; a mixer keeps its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int frequency = 44100;
        public int channels = 1;
        public float[] data = new float[0];

        public float length
        {
            get { return frequency > 0 && channels > 0 ? (float)data.Length / channels / frequency : 0f; }
        }

        public int samples
        {
            get { return channels > 0 ? data.Length / channels : 0; }
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            System.Array.Copy(data, offsetSamples * channels, buffer, 0, System.Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float maxDistance = 500f;
        private bool playing;
        private bool paused;
        private float position;
        private readonly List<float> oneShots = new List<float>();

        public bool isPlaying
        {
            get { return playing && !paused || oneShots.Count > 0; }
        }

        public float time
        {
            get { return position; }
            set { position = value; }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
            position = 0f;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            oneShots.Clear();
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        /// <summary>
        /// volumeScale is ignored here, whereas Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                oneShots.Add(clip.length);
            }
        }

        private void Update()
        {
            float step = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= step;
                if (oneShots[i] <= 0f)
                {
                    oneShots.RemoveAt(i);
                }
            }
            if (!playing || paused || clip == null)
            {
                return;
            }
            position += step;
            if (position >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    position %= clip.length;
                }
                else
                {
                    playing = false;
                    position = 0f;
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted and true is returned; Unity returns false for a name that is not an
        /// exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
    }
}

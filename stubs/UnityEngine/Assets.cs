// Stand-in for the engine's assets, audio and web request: there is no art or sound here, so
// assets are blank placeholders with a name, an AudioSource only keeps its state (and tells the host
// what starts and stops), and WWW sends nothing off this machine.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public static class Resources
    {
        /// <summary>Missing art: a blank Sprite of that name.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            return systemTypeInstance == typeof(Sprite) ? new Sprite(path) : null;
        }
    }

    public class AudioSource : Behaviour
    {
        private float position;
        private float startedAt;

        private AudioClip current;
        /// <summary>Another clip stops the source, as in the engine; Play starts the new one.</summary>
        public AudioClip clip { get { return current; } set { if (value != current) Stop(); current = value; } }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>How far the clip has played, in seconds of game time.</summary>
        public float time => isPlaying ? position + Time.time - startedAt : position;

        public void Play()
        {
            position = 0f;
            Resume("play");
        }

        public void Pause()
        {
            if (!isPlaying) return;
            position = time;
            isPlaying = false;
            HostLog.Add("sound: pause " + ClipName);
        }

        public void UnPause()
        {
            if (!isPlaying) Resume("resume");
        }

        public void Stop()
        {
            position = 0f;
            if (!isPlaying) return;
            isPlaying = false;
            HostLog.Add("sound: stop " + ClipName);
        }

        private string ClipName => clip == null ? "(no clip)" : clip.name;

        private void Resume(string what)
        {
            startedAt = Time.time;
            isPlaying = true;
            HostLog.Add("sound: " + what + " " + ClipName + (loop ? " (loop)" : string.Empty) + " volume " + volume.ToString("0.##") + " pitch " + pitch.ToString("0.##"));
        }
    }

    /// <summary>The stand-in world is online: a request completes at once without error.</summary>
    public class WWW
    {
        public WWW(string url)
        {
        }

        public string error => null;
    }
}

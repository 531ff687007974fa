// Stand-in for the XACT audio of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework.Audio).
// No sound is made. The engine and bank constructors open their files (a relative path is taken from
// the output folder, '\' separates folders, case is ignored; a missing file throws). The sound bank
// placeholder lists its cue names, one a line; asking for a cue that is not listed throws. A Cue keeps
// IsPlaying from Play() until Stop().
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// How a cue stops.
    /// </summary>
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    /// <summary>
    /// Opens the audio files of the stand-in.
    /// </summary>
    internal static class AudioFiles
    {
        /// <summary>
        /// The full path of an existing file; FileNotFoundException if there is none.
        /// </summary>
        public static string Resolve(string path)
        {
            string[] segments = path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            string baseDirectory = System.IO.Path.IsPathRooted(path) ? System.IO.Path.GetPathRoot(path) : AppContext.BaseDirectory;
            string found = segments.Length == 0 ? null : FileLookup.Find(baseDirectory, segments);
            if (found == null)
                throw new FileNotFoundException("Audio file not found.", path);
            return found;
        }
    }

    /// <summary>
    /// The audio engine (its settings file must exist).
    /// </summary>
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            AudioFiles.Resolve(settingsFile);
        }

        public void Update()
        {
        }
    }

    /// <summary>
    /// A wave bank (its file must exist).
    /// </summary>
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioFiles.Resolve(nonStreamingWaveBankFilename);
        }
    }

    /// <summary>
    /// A sound bank: the cue names its file lists.
    /// </summary>
    public class SoundBank
    {
        private readonly HashSet<string> cueNames = new HashSet<string>();

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            foreach (string line in File.ReadAllLines(AudioFiles.Resolve(filename)))
            {
                string name = line.Trim();
                if (name.Length > 0)
                    cueNames.Add(name);
            }
        }

        /// <summary>
        /// A new cue of that name, not playing.
        /// </summary>
        public Cue GetCue(string name)
        {
            if (name == null || !cueNames.Contains(name))
                throw new ArgumentException("No cue named '" + name + "' in the sound bank.", "name");
            return new Cue();
        }

        /// <summary>
        /// Plays a cue of that name (silently).
        /// </summary>
        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    /// <summary>
    /// A cue: silent, but it knows whether it is playing.
    /// </summary>
    public class Cue
    {
        private bool isPlaying;

        internal Cue()
        {
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop(AudioStopOptions options)
        {
            isPlaying = false;
        }
    }
}

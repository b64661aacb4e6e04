using System.Collections.Generic;
using UserInterface.Managers;

namespace UserInterface.Bridges.Sound
{
    /// <summary>
    /// Plays the cues and mixer snapshots named in Config/SoundLabels. The engine has no audio
    /// device here, so the bridge keeps what is playing: the music stack (the last entry plays),
    /// the loading music, the looped effects, the current voice-over, the snapshot stack and the
    /// reverb override; every cue started is appended to PlayedCues in order.
    /// </summary>
    public class SoundBridge : Bridge
    {
        private readonly List<string> _musicStack = new List<string>();
        private readonly List<string> _snapshots = new List<string>();
        private readonly HashSet<string> _loopedSFX = new HashSet<string>();
        private readonly List<string> _playedCues = new List<string>();

        /// <summary>
        /// Music cues pushed by PlayMusic and not yet removed; the last one is the current music.
        /// </summary>
        public List<string> MusicStack
        {
            get { return _musicStack; }
        }

        /// <summary>
        /// The music playing now, or null when it was stopped.
        /// </summary>
        public string CurrentMusic { get; private set; }

        public string MusicState { get; private set; }

        public string LoadingMusic { get; private set; }

        public bool IsLoadingMusicPaused { get; private set; }

        public string CurrentVO { get; private set; }

        public string ReverbOverride { get; private set; }

        public IReadOnlyCollection<string> LoopedSFX
        {
            get { return _loopedSFX; }
        }

        /// <summary>
        /// Active snapshots in the order they were pushed; the last one sets the mix.
        /// </summary>
        public IReadOnlyList<string> Snapshots
        {
            get { return _snapshots; }
        }

        public IReadOnlyList<string> PlayedCues
        {
            get { return _playedCues; }
        }

        public SoundBridge(RootManager root) : base(root)
        {
        }

        public void PlaySFX(string cue)
        {
            Play(cue);
        }

        /// <summary>
        /// Starts a looping effect. One already looping restarts only with restart.
        /// </summary>
        public void PlayLoopedSFX(string cue, bool restart = true)
        {
            if (_loopedSFX.Add(cue) || restart)
            {
                Play(cue);
            }
        }

        public void StopLoopedSFX(string cue)
        {
            _loopedSFX.Remove(cue);
        }

        /// <summary>
        /// A voice-over replaces the one playing.
        /// </summary>
        public void PlayVO(string cue)
        {
            CurrentVO = cue;
            Play(cue);
        }

        public void StopVOSFX()
        {
            CurrentVO = null;
        }

        /// <summary>
        /// Puts the cue on top of the music stack (moving it there if it was lower) and plays it.
        /// </summary>
        public void PlayMusic(string cue)
        {
            _musicStack.Remove(cue);
            _musicStack.Add(cue);
            CurrentMusic = cue;
            Play(cue);
        }

        /// <summary>
        /// Stops the cue if it is playing; with removeFromStack it also leaves the music stack, so
        /// ResumeMusic can no longer bring it back.
        /// </summary>
        public void StopMusic(string cue, bool removeFromStack = false)
        {
            if (CurrentMusic == cue)
            {
                CurrentMusic = null;
            }
            if (removeFromStack)
            {
                _musicStack.Remove(cue);
            }
        }

        /// <summary>
        /// Plays again the music at index in the stack; a negative index counts from the top, so -1
        /// is the last music pushed. An index outside the stack stops the music.
        /// </summary>
        public void ResumeMusic(int index)
        {
            int i = index < 0 ? _musicStack.Count + index : index;
            CurrentMusic = i >= 0 && i < _musicStack.Count ? _musicStack[i] : null;
            if (CurrentMusic != null)
            {
                Play(CurrentMusic);
            }
        }

        /// <summary>
        /// Switches the section of the current interactive music (e.g. "outro3").
        /// </summary>
        public void SetMusicState(string state)
        {
            MusicState = state;
        }

        public void PlayLoadingMusic(string cue)
        {
            LoadingMusic = cue;
            IsLoadingMusicPaused = false;
            Play(cue);
        }

        public void StopLoadingMusic()
        {
            LoadingMusic = null;
            IsLoadingMusicPaused = false;
        }

        public void PauseLoadingMusic()
        {
            IsLoadingMusicPaused = LoadingMusic != null;
        }

        public void ResumeLoadingMusic()
        {
            IsLoadingMusicPaused = false;
        }

        public void PushSnapshot(string snapshot)
        {
            _snapshots.Add(snapshot);
        }

        /// <summary>
        /// Removes the last push of that snapshot; one never pushed is ignored.
        /// </summary>
        public void PopSnapshot(string snapshot)
        {
            int i = _snapshots.LastIndexOf(snapshot);
            if (i >= 0)
            {
                _snapshots.RemoveAt(i);
            }
        }

        public void OverrideReverb(string reverb)
        {
            ReverbOverride = reverb;
        }

        public void RemoveReverbOverride()
        {
            ReverbOverride = null;
        }

        /// <summary>
        /// Everything stops with the root that owned the bridge.
        /// </summary>
        public override void Destroy()
        {
            _loopedSFX.Clear();
            _snapshots.Clear();
            CurrentVO = null;
            CurrentMusic = null;
            LoadingMusic = null;
            base.Destroy();
        }

        private void Play(string cue)
        {
            if (!string.IsNullOrEmpty(cue))
            {
                _playedCues.Add(cue);
            }
        }
    }
}

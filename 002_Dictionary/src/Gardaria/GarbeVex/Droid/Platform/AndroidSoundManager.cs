/*
 * Plays audio from an address through one lazily created Android MediaPlayer and remembers the
 * last address, so a repeat request replays without reloading. A new address releases the old
 * player, builds a fresh one and prepares it asynchronously. A private listener starts playback
 * once preparation finishes and logs player errors.
 */
using System;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Gardaria.Core;
using Gardaria.GarbeVex.Common;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class AndroidSoundManager : SoundManager {
        private global::Android.App.Activity _activity;
        private string _prevPlayedSound;

        private MediaPlayer _mediaPlayer;
        /// <summary>
        /// Created on first access and tagged as speech media; after Play sets the field to null,
        /// the next access builds a fresh player with no source.
        /// </summary>
        protected MediaPlayer MediaPlayer {
            get {
                if (_mediaPlayer == null) {
                    _mediaPlayer = new MediaPlayer();
                    var audioAttributes = (new AudioAttributes.Builder()).SetUsage(AudioUsageKind.Media).SetContentType(AudioContentType.Speech).Build();
                    _mediaPlayer.SetAudioAttributes(audioAttributes);
                }
                return _mediaPlayer;
            }
        }

        public AndroidSoundManager(global::Android.App.Activity activity) {
            _activity = activity;

        }

        public override void Play(string url) {
            // The existing player already has this source loaded, so it is started again directly.
            if (url == _prevPlayedSound) {
                MediaPlayer.Start();
                return;
            }

            _mediaPlayer?.Release();
            _mediaPlayer = null; //null it to make instance reallocation
            // Recorded before preparation, so a second call for this address takes the replay
            // path.
            _prevPlayedSound = url;
            try {
                MediaPlayer.SetDataSource(url);

                var listener = new MediaPlayerListener();
                MediaPlayer.SetOnErrorListener(listener);
                MediaPlayer.SetOnPreparedListener(listener);
                // Returns at once; OnPrepared calls Start when loading completes, so Play does not
                // wait for the source to load.
                MediaPlayer.PrepareAsync();
            }
            catch (Exception e) {
                SimpleLog.Error(e, "AndroidSoundManager sound play error.");
                // The player was not prepared, so the next tap on this address starts over.
                _prevPlayedSound = null;
            }
        }

        private class MediaPlayerListener : Java.Lang.Object, MediaPlayer.IOnErrorListener, MediaPlayer.IOnPreparedListener {

            public MediaPlayerListener() {
            }

            public MediaPlayerListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
            }

            public bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra) {
                SimpleLog.Error("AndroidSoundManager sound play error: " + what + " / " + extra);
                // Returning false tells the player the error was not handled.
                return false;
            }

            public void OnPrepared(MediaPlayer mp) {
                mp.Start();
            }
        }
    }
}

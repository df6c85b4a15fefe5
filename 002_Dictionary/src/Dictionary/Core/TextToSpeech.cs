/*
 * Reaches one text-to-speech engine through static members. A concrete subclass is assigned to
 * Instance, and the static methods pass calls to it. IsAvailable returns false when no Instance is
 * set, but Speak and Dispose use Instance directly. Dispose clears Instance, so IsAvailable
 * returns false afterwards.
 */
using System.Collections.Generic;

namespace Dictionary.Core
{
    public abstract class TextToSpeech
    {
        protected TextToSpeech()
        {
        }

        public static TextToSpeech Instance { get; set; }
        public static bool IsAvailable(string language)
        {
            return Instance != null && Instance.IsSpeechAvailable(language);
        }
        protected abstract bool IsSpeechAvailable(string language);
        public static void Speak(string text, string language)
        {
            Instance.DoSpeak(text, language);
        }
        protected abstract void DoSpeak(string text, string language);

        public static void Dispose()
        {
            Instance.DoDispose();
            Instance = null;
        }

        protected abstract void DoDispose();
    }
}

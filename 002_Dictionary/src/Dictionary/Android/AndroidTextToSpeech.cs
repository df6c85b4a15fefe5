/*
 * Creates the engine at construction and marks it ready only when its init callback reports
 * success. Until then every language counts as unavailable. Speaking first sets the engine's
 * language from the tag, then drops any speech still queued.
 */
using Android.Content;
using Android.Speech.Tts;
using Java.Util;

namespace Dictionary.Android
{
	/// <summary>
	/// Speaks through Android's TextToSpeech engine once it is ready, in each language the engine has.
	/// </summary>
	public class AndroidTextToSpeech : Dictionary.Core.TextToSpeech
	{
		TextToSpeech speech;
		bool ready;

		public AndroidTextToSpeech(Context context)
		{
			speech = new TextToSpeech (context, new InitListener (this));
		}

		protected override bool IsSpeechAvailable(string language)
		{
			// Results of Available or above (country or variant also available) count. Missing
			// data and unsupported languages give negative results.
			return ready && speech.IsLanguageAvailable (Locale.ForLanguageTag (language)) >= LanguageAvailableResult.Available;
		}

		protected override void DoSpeak(string text, string language)
		{
			speech.SetLanguage (Locale.ForLanguageTag (language));
			speech.Speak (text, QueueMode.Flush, null);
		}

		protected override void DoDispose()
		{
			speech.Shutdown ();
		}

		class InitListener : Java.Lang.Object, TextToSpeech.IOnInitListener
		{
			AndroidTextToSpeech owner;

			public InitListener(AndroidTextToSpeech owner)
			{
				this.owner = owner;
			}

			public void OnInit(OperationResult status)
			{
				owner.ready = status == OperationResult.Success;
			}
		}
	}
}

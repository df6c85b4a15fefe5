/*
 * Opens a font-size dialog whose seek bar previews sizes live and reports a final size when it
 * closes. ShowFontChangeWindow seeds FontSize from the saved setting, stores the callbacks, then
 * wires two listeners that share this object. The seek bar listener turns slider moves into
 * FontSize and calls TestCallback, and the dialog listener positions the slider on show and
 * handles cancel. OK reports the previewed FontSize through CloseCallback, while Cancel, back and
 * outside taps report the saved setting, discarding the preview.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Gardaria.Core;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Utils;
using Environment = Gardaria.Core.Environment;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class FontChangeWindow_Android : IFontChangeWindow {
        /// <summary>
        /// Working size while the dialog is open; it changes only when the user drags the slider.
        /// </summary>
        public int FontSize { get; set; }
        public Action<int> CloseCallback { get; set; }
        public Action<int> TestCallback { get; set; }

        /// <summary>
        /// Kept so the show listener can find the seek bar after the dialog appears.
        /// </summary>
        public View DialogView { get; set; }

        public void ShowFontChangeWindow(Action<int> closeCallback, Action<int> testCallback) {
            FontSize = Environment.Current.ApplicationSettings.FontSize;
            CloseCallback = closeCallback;
            TestCallback = testCallback;
			var layoutInflater = MainActivity.Current.LayoutInflater;

			var builder = new AlertDialog.Builder(MainActivity.Current);

            DialogView = layoutInflater.Inflate(Resource.Layout.font_size_dialog, null);
            builder.SetMessage(GardariaLocalizer.GetString("FontSize")).SetView(DialogView);

            builder.SetPositiveButton(GardariaLocalizer.GetString("Ok"), (o, e) => {
                CloseCallback(FontSize);
                var dialog = o as Dialog;
                if (dialog != null) {
                    dialog.Dismiss();
                }
            });
            builder.SetNegativeButton(GardariaLocalizer.GetString("Cancel"), (o, e) => {
                CloseCallback(Environment.Current.ApplicationSettings.FontSize);
                var dialog = o as Dialog;
                if (dialog != null) {
                    dialog.Dismiss();
                }
            });

            var dialogListener = new DialogListener(this);
            builder.SetOnCancelListener(dialogListener);
            // With outside-touch cancel enabled, back presses and taps outside reach OnCancel
            // rather than the buttons.
            builder.SetCancelable(true);
            var alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(true);
            alertDialog.SetOnShowListener(dialogListener);

            var seekBarListener = new SeekBarListener(this);
            var seekBar = DialogView.FindViewById<SeekBar>(Resource.Id.seekBarFontSize);
            seekBar.SetOnSeekBarChangeListener(seekBarListener);

            alertDialog.Show();
        }

        public class DialogListener : Java.Lang.Object, IDialogInterfaceOnCancelListener, IDialogInterfaceOnShowListener {
            private FontChangeWindow_Android _window;

            public DialogListener(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {
            }

            public DialogListener(FontChangeWindow_Android window) {
                _window = window;
            }

            public void OnCancel(IDialogInterface dialog) {
                _window.CloseCallback(Environment.Current.ApplicationSettings.FontSize);
                if (dialog != null) {
                    dialog.Dismiss();
                }
            }

            public void OnShow(IDialogInterface dialog) {
                // Inverse of the slider mapping of 12 to 24 onto 0 to 100: size 18 gives (6 * 100)
                // / 12 = 50; size 30 gives 150 and is clamped to 100, size 10 gives -16 and is
                // clamped to 0.
                var seekbarPos = ((Environment.Current.ApplicationSettings.FontSize - 12) * 100) / 12;
                if (seekbarPos < 0) {
                    seekbarPos = 0;
                }
                if (seekbarPos > 100) {
                    seekbarPos = 100;
                }
                // Setting Progress here is not a user change, so the seek bar listener ignores it
                // and no preview fires on open.
                _window.DialogView.FindViewById<SeekBar>(Resource.Id.seekBarFontSize).Progress = seekbarPos;
            }
        }

        public class SeekBarListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener {
            private FontChangeWindow_Android _window;

            public SeekBarListener(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {
            }

            public SeekBarListener(FontChangeWindow_Android window) {
                _window = window;
            }

            public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser) {
                if (!fromUser) {
                    return;
                }
                // Maps 0 to 100 onto 12 to 24 with integer division: progress 50 gives 6 + 12 =
                // 18, progress 99 gives 11 + 12 = 23.
                _window.FontSize = (12 * progress / 100) + 12;
                _window.TestCallback(_window.FontSize);
            }

            public void OnStartTrackingTouch(SeekBar seekBar) {
            }

            public void OnStopTrackingTouch(SeekBar seekBar) {
            }
        }
    }
}

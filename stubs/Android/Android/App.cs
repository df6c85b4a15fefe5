// Stand-in for Android.App of Mono.Android: Application, Activity and its lifecycle, dialogs; driven by AndroidStandIn.Device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    /// <summary>
    /// Has no members in this stub, unlike Mono.Android, whose Result defines Ok, Canceled and
    /// FirstUser.
    /// </summary>
    public enum Result
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public string Theme { get; set; }
    }

    public partial class Application : Context
    {
        /// <summary>
        /// The running app's application context.
        /// </summary>
        public static Context Context => Device.Application;

        public virtual void OnCreate()
        {
        }
    }

    public partial class Activity : Context
    {
        private View _content;
        private IMenu _optionsMenu;
        private bool _started;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public string Title { get; set; }

        public View ContentView => _content;
        public MenuInflater MenuInflater => new MenuInflater();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// Returns false in this stub, while Android's Activity returns true by default, which lets
        /// the menu be shown.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void SetContentView(int layoutResId)
        {
            SetContentView(LayoutInflater.Inflate(layoutResId, null));
        }

        public void SetContentView(View view)
        {
            _content = view;
        }

        public View FindViewById(int id) => _content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void RunOnUiThread(Action action)
        {
            if (MainThread.IsMain)
                action();
            else
                MainThread.Post(action);
        }

        public void InvalidateOptionsMenu()
        {
            _optionsMenu = null;
        }

        /// <summary>
        /// The options menu, built by OnCreateOptionsMenu the first time it is asked for.
        /// </summary>
        public IMenu OptionsMenu
        {
            get
            {
                if (_optionsMenu == null)
                {
                    var menu = new Menu(this);
                    _optionsMenu = OnCreateOptionsMenu(menu) ? menu : new Menu(this);
                }
                return _optionsMenu;
            }
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Device.Finish(this);
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);

        internal void PerformStart()
        {
            _started = true;
            OnStart();
        }

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop()
        {
            if (!_started)
                return;
            _started = false;
            OnStop();
        }

        internal void PerformRestartAndResume()
        {
            if (!_started)
            {
                OnRestart();
                PerformStart();
            }
            OnResume();
        }

        internal void PerformDestroy() => OnDestroy();
    }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        private IDialogInterfaceOnShowListener _showListener;
        private IDialogInterfaceOnCancelListener _cancelListener;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool Cancelable { get; set; } = true;
        public bool IsShowing => Device.Dialogs.Contains(this);

        /// <summary>
        /// Ignores its argument in this stub; on Android it sets whether a touch outside the dialog
        /// cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => _showListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;

        public void Show()
        {
            if (IsShowing)
                return;
            Device.Dialogs.Add(this);
            _showListener?.OnShow(this);
        }

        public void Dismiss()
        {
            Device.Dialogs.Remove(this);
        }

        public void Cancel()
        {
            _cancelListener?.OnCancel(this);
            Dismiss();
        }
    }

    public partial class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public View View { get; set; }
        public string[] Items { get; set; }
        public EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }

        /// <summary>
        /// The buttons in the order of their DialogButtonType values; Which is that value.
        /// </summary>
        public readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)>();

        /// <summary>
        /// Pressing a button or an item: its handler runs and the dialog closes.
        /// </summary>
        public void Press(int which)
        {
            foreach (var button in Buttons)
            {
                if (button.Which == which)
                {
                    button.Handler?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                    return;
                }
            }
            if (Items != null && which >= 0 && which < Items.Length)
            {
                ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            }
        }

        public partial class Builder
        {
            private readonly AlertDialog _dialog;
            private IDialogInterfaceOnCancelListener _cancelListener;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.View = view;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemsHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, (int)DialogButtonType.Negative, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, (int)DialogButtonType.Neutral, handler);

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, (int)DialogButtonType.Positive, handler);

            private Builder AddButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons.RemoveAll(b => b.Which == which);
                _dialog.Buttons.Add((text, which, handler));
                _dialog.Buttons.Sort((a, b) => a.Which.CompareTo(b.Which));
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
            {
                _cancelListener = listener;
                return this;
            }

            public AlertDialog Create()
            {
                _dialog.SetOnCancelListener(_cancelListener);
                return _dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}

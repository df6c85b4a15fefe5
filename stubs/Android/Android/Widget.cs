// Stand-in for Android.Widget of Mono.Android: text views and fields, buttons, seek bar, date picker, search view, layouts, list view over its adapter, toasts.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using AndroidStandIn;

namespace Android.Widget
{
    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public partial class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public string Hint { get; set; }

        public string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value ?? string.Empty;
                if (old != _text)
                    TextWasSet();
            }
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        internal Action<string> TextSetHook;

        private void TextWasSet()
        {
            TextSetHook?.Invoke(_text);
            TextWasSetMore();
        }

        /// <summary>
        /// Further reactions to a new text, for stand-in additions in other files.
        /// </summary>
        partial void TextWasSetMore();

        public void SetTextColor(Color color)
        {
        }

        public void SetHintTextColor(Color color)
        {
        }

        public void SetCursorVisible(bool visible)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        /// <summary>
        /// The keyboard's action key (search, done, go) pressed while this field has focus.
        /// </summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs());
        }

        public partial class EditorActionEventArgs : EventArgs
        {
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public partial class ProgressBar : View
    {
        private int _progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public int Max { get; set; } = 100;

        public int Progress
        {
            get => _progress;
            set => SetProgress(value, false);
        }

        internal virtual void SetProgress(int progress, bool fromUser)
        {
            _progress = Math.Max(0, Math.Min(Max, progress));
        }
    }

    public partial class SeekBar : ProgressBar
    {
        private IOnSeekBarChangeListener _listener;

        public SeekBar(Context context) : base(context)
        {
        }

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener listener) => _listener = listener;

        internal override void SetProgress(int progress, bool fromUser)
        {
            base.SetProgress(progress, fromUser);
            // The listener hears of every set, even one to the same value; Android calls
            // OnProgressChanged only when the progress actually changes.
            _listener?.OnProgressChanged(this, Progress, fromUser);
        }

        /// <summary>
        /// The user drags the thumb to a position.
        /// </summary>
        public void Drag(int progress)
        {
            _listener?.OnStartTrackingTouch(this);
            SetProgress(progress, true);
            _listener?.OnStopTrackingTouch(this);
        }

        public partial interface IOnSeekBarChangeListener
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }
    }

    public partial class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
            DateTime = System.DateTime.Today;
        }

        public DateTime DateTime { get; private set; }

        /// <summary>
        /// The month is zero-based, as on Android.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth) => DateTime = new DateTime(year, month + 1, dayOfMonth);
    }

    /// <summary>
    /// A search field: its text field has the platform id search_src_text; typing changes the query, the
    /// keyboard's search key submits it.
    /// </summary>
    public partial class SearchView : LinearLayout
    {
        private readonly EditText _field;

        public SearchView(Context context) : base(context)
        {
            _field = new EditText(context) { Id = ResourceTable.PlatformIds["id/search_src_text"] };
            _field.TextSetHook = text => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(text));
            _field.EditorAction += (sender, e) => QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs());
            AddView(_field);
        }

        public string Query => _field.Text;

        public string QueryHint
        {
            get => _field.Hint;
            set => _field.Hint = value;
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            _field.Text = query;
            // Submits even an empty query; Android's SearchView submits only a query that is not
            // blank after trimming.
            if (submit)
                _field.OnEditorAction(ImeAction.Search);
        }

        public partial class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(string newText)
            {
                NewText = newText;
            }

            public string NewText { get; }
        }

        public partial class QueryTextSubmitEventArgs : EventArgs
        {
        }
    }

    public partial interface IListAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// Tells no list here, unlike Android, which refreshes the lists showing this adapter;
        /// ListView.Rows reads the adapter anew on each call anyway.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
        }
    }

    /// <summary>
    /// A list that asks its adapter for its rows each time it is shown.
    /// </summary>
    public partial class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>
        /// The rows as the adapter makes them now.
        /// </summary>
        public View[] Rows()
        {
            var count = Adapter?.Count ?? 0;
            var rows = new View[count];
            for (var i = 0; i < count; i++)
                rows[i] = Adapter.GetView(i, null, this);
            return rows;
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(position));
            return ItemClick != null;
        }
    }

    public abstract partial class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public enum ToastLength
    {
        Short = 0
    }

    public partial class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>
        /// Nothing appears on screen: the text is only recorded in Device.Notices, and the duration
        /// given to MakeText is ignored, unlike Android, which shows the toast for that length of
        /// time.
        /// </summary>
        public void Show() => Device.Notices.Add("toast: " + _text);
    }
}

namespace Android.Views
{
    public partial class KeyEvent : Java.Lang.Object
    {
    }
}

// Stand-in for Android.Views of Mono.Android: views and view groups, inflaters, menus, action modes, touch events, the input method manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum ActionModeType
    {
    }

    public partial interface IViewParent
    {
        ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback);
    }

    public partial class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }
        public int Id { get; set; }
        public IViewParent Parent { get; internal set; }
        public bool Focusable { get; set; }
        public bool Selected { get; set; }
        public ViewStates Visibility { get; set; }
        public bool IsFocused => Device.Focused == this;

        public event EventHandler Click;

        /// <summary>
        /// This stub moves focus here whatever Focusable and Visibility say and returns true,
        /// unlike Android, which returns false for a view that cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            Device.Focused = this;
            return true;
        }

        public void ClearFocus()
        {
            if (Device.Focused == this)
                Device.Focused = null;
        }

        public bool HasOnClickListeners => Click != null;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>
        /// Ignored in this stub, unlike Android, which sets the view's background.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
        }

        /// <summary>
        /// Ignored in this stub, unlike Android, which uses the minimum when the view is measured.
        /// </summary>
        public void SetMinimumHeight(int minHeight)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual ActionMode StartActionMode(ActionMode.ICallback callback) => Parent?.StartActionModeForChild(this, callback);

        public virtual ActionMode StartActionMode(ActionMode.ICallback callback, ActionModeType type) => StartActionMode(callback);
    }

    public partial class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        /// <summary>
        /// This stub adds a child that already has a parent without a check, unlike Android, which
        /// throws in that case.
        /// </summary>
        public virtual void AddView(View child)
        {
            _children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children)
                child.Parent = null;
            _children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            return base.FindViewTraversal(id) ?? _children.Select(c => c.FindViewTraversal(id)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// The mode's menu is filled by the callback; a callback that declines leaves no mode.
        /// </summary>
        public virtual ActionMode StartActionModeForChild(View originalView, ActionMode.ICallback callback)
        {
            var mode = new ActionMode(originalView.Context, callback);
            return callback.OnCreateActionMode(mode, mode.Menu) ? mode : null;
        }
    }

    public partial class ActionMode : Java.Lang.Object
    {
        private readonly ICallback _callback;

        internal ActionMode(Context context, ICallback callback)
        {
            _callback = callback;
            Menu = new Menu(context);
        }

        public IMenu Menu { get; }

        public void Finish() => _callback.OnDestroyActionMode(this);

        /// <summary>
        /// The user taps one of the mode's menu items.
        /// </summary>
        public bool Click(IMenuItem item) => _callback.OnActionItemClicked(this, item);

        public partial interface ICallback
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }

    public partial interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        IMenuItem SetTitle(string title);
    }

    public partial interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public partial class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; private set; }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public partial class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<IMenuItem> _items = new List<IMenuItem>();

        public Menu(Context context)
        {
        }

        public int Size() => _items.Count;
        public IMenuItem GetItem(int index) => _items[index];
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        /// <summary>
        /// This stub ignores group and order and keeps items in the order they were added, unlike
        /// Android, which sorts them by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            _items.Add(item);
            return item;
        }
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// Adds the items of Resources/menu/&lt;name&gt;.xml (id and title of each item) to the menu.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in ResourceTable.Xml("menu", menuRes).Elements("item"))
            {
                menu.Add(0, ResourceTable.Id((string)item.Attribute(ResourceTable.Android + "id")), menu.Size(),
                    ResourceTable.Text((string)item.Attribute(ResourceTable.Android + "title")));
            }
        }
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        public LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// Builds the views of Resources/layout/&lt;name&gt;.xml; attached to root when asked, and then root is returned.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = ResourceTable.Inflate(ResourceTable.Xml("layout", resource), _context);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// Always 0 in this stub, unlike Android, which gives the event's x coordinate.
        /// </summary>
        public float GetX() => 0;
    }

    public partial class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Context context, IOnGestureListener listener)
        {
        }

        /// <summary>
        /// Single touches make no gesture; the launcher sends no swipes.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e) => false;

        public partial interface IOnGestureListener
        {
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags
    {
        Forced = 2
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1
    }

    public enum ImeAction
    {
        Search = 3
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub, unlike Android, which shows or hides the soft keyboard.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }
}

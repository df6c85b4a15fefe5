// Stand-in for the members of Android.Views, Android.Views.Animations, Android.Widget, Android.Graphics and Android.Text
// (Mono.Android) that the native dictionary app calls beside the shared stand-in: layout parameters, gravity, padding,
// animations that end at once, image views, adapters with typed items, text change events.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views.Animations;
using AndroidStandIn;

namespace Android.Views
{
    public enum GravityFlags
    {
        Left = 3,
        CenterHorizontal = 1,
        CenterVertical = 16,
        Center = 17
    }

    public enum Keycode
    {
        Enter = 66
    }

    public enum KeyEventActions
    {
        Up = 1
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public partial class KeyEvent
    {
        public KeyEventActions Action { get; set; }
    }

    public partial interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public partial class View
    {
        public bool Enabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Java.Lang.Object Tag { get; set; }

        // Nothing is laid out on the stand-in: every view measures 0 by 0.
        public int Width => 0;
        public int Height => 0;

        public event EventHandler<KeyEventArgs> KeyPress;

        /// <summary>
        /// The body is empty here. Android sets the drawable resource as the view's background.
        /// </summary>
        public void SetBackgroundResource(int resid)
        {
        }

        /// <summary>
        /// The body is empty here. Android stores the padding and lays out the view's content
        /// inside it.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// The body is empty here. Android moves the view sideways by the offset in pixels.
        /// </summary>
        public virtual void OffsetLeftAndRight(int offset)
        {
        }

        /// <summary>
        /// Animations take no time here: the animation ends on the main thread's next turn.
        /// </summary>
        public void StartAnimation(Animation animation)
        {
            MainThread.Post(() => animation.End());
        }

        public partial class KeyEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public Keycode KeyCode { get; set; }
            public KeyEvent Event { get; set; }
        }
    }

    public partial class ViewGroup
    {
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            /// <summary>
            /// The sizes are dropped here. Android keeps them in the width and height fields.
            /// </summary>
            public LayoutParams(int width, int height)
            {
            }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int TopMargin { get; set; }
            public int BottomMargin { get; set; }
            public int LeftMargin { get; set; }
            public int RightMargin { get; set; }
        }
    }

    public partial interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public partial class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var screen = Android.Content.Res.Resources.System.DisplayMetrics;
            outMetrics.WidthPixels = screen.WidthPixels;
            outMetrics.HeightPixels = screen.HeightPixels;
            outMetrics.Density = screen.Density;
        }
    }
}

namespace Android.Views.Animations
{
    public abstract partial class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void End() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs());

        public partial class AnimationEndEventArgs : EventArgs
        {
        }
    }

    public partial class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }

    public partial class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
        }
    }
}

namespace Android.Util
{
    /// <summary>
    /// The device log (logcat): not kept, not shown on the screen.
    /// </summary>
    public static partial class Log
    {
        public static int Info(string tag, string msg) => 0;
    }
}

namespace Android.Text
{
    public partial class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Method
{
    // Only the namespace is imported by the app; this type keeps it present.
    public partial class LinkMovementMethod : Java.Lang.Object
    {
    }
}

namespace Android.Graphics
{
    public partial struct Color
    {
        /// <summary>
        /// Both colors are the default Color here, so White equals Transparent. In Android, White
        /// is opaque white.
        /// </summary>
        public static Color White => new Color();
        public static Color Transparent => new Color();
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
    }

    public partial class ColorDrawable : Drawable
    {
        /// <summary>
        /// The color is dropped here. Android's drawable paints it.
        /// </summary>
        public ColorDrawable(Color color)
        {
        }
    }
}

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public partial class LinearLayout
    {
        public LinearLayout(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Orientation Orientation { get; set; }

        /// <summary>
        /// The body is empty here. Android positions the layout's children by the gravity.
        /// </summary>
        public void SetGravity(Android.Views.GravityFlags gravity)
        {
        }

        public new partial class LayoutParams : Android.Views.ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public float Weight { get; set; }
        }
    }

    public partial class FrameLayout
    {
        public new partial class LayoutParams : Android.Views.ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public partial class RelativeLayout
    {
        public new partial class LayoutParams : Android.Views.ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }
    }

    public partial class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public int ImageResource { get; private set; }

        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public partial class TextView
    {
        public Android.Views.GravityFlags Gravity { get; set; }
        public float TextSize { get; set; }

        /// <summary>
        /// Each new text, as typed or set.
        /// </summary>
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        partial void TextWasSetMore()
        {
            TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs());
        }

        /// <summary>
        /// This body is empty here, and so are the two methods below it. Android applies the text
        /// style, draws the drawables beside the text and sets the font padding.
        /// </summary>
        public void SetTextAppearance(Context context, int resId)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
        }

        public void SetIncludeFontPadding(bool includepad)
        {
        }
    }

    public partial class ProgressBar
    {
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public bool Indeterminate { get; set; }
    }

    public partial class ListView
    {
        public Color CacheColorHint { get; set; }
        public Drawable OverscrollFooter { get; set; }
        public Drawable OverscrollHeader { get; set; }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public bool HasOnItemClickListener => ItemClick != null;

        public void SetSelector(int resID)
        {
        }
    }

    /// <summary>
    /// An adapter whose items are of type T.
    /// </summary>
    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }
}

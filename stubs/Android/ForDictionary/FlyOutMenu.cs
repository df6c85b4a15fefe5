// Stand-in for the FlyOutMenu component's FlyOutContainer: a frame with the menu as its first child and the content as
// its second; the menu shows while the container is opened.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace FlyOutMenu
{
    public partial class FlyOutContainer : FrameLayout
    {
        private bool _opened;

        public FlyOutContainer(Context context, IAttributeSet attrs) : base(context)
        {
        }

        public View MenuView => GetChildAt(0);

        /// <summary>
        /// Opens or closes the menu (the slide takes no time here).
        /// </summary>
        public bool AnimatedOpened
        {
            get => _opened;
            set
            {
                _opened = value;
                MenuView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public override void AddView(View child)
        {
            base.AddView(child);
            if (child == MenuView)
                child.Visibility = _opened ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

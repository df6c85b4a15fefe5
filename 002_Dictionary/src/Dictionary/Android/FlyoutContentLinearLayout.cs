/*
 * A LinearLayout subclass whose constructors and horizontal-offset override pass straight through
 * to the base layout without changing its behavior.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Dictionary.Android
{
    public class FlyoutContentLinearLayout : LinearLayout
    {
        public FlyoutContentLinearLayout(Context context) :
            base(context)
        { }

        /// <summary>
        /// Android layout inflation calls this constructor, passing the XML attributes.
        /// </summary>
        public FlyoutContentLinearLayout(Context context, IAttributeSet attrs) :
            base(context, attrs)
        { }

        public override void OffsetLeftAndRight(int offset)
        {
            base.OffsetLeftAndRight(offset);
        }
    }
}

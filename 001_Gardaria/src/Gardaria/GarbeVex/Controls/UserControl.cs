using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    /// <summary>
    /// Base of the panels built from XAML: a frame that finds its own named children.
    /// </summary>
    public class UserControl : Frame
    {
        /// <summary>
        /// The child this control's XAML names so, or null.
        /// </summary>
        protected T FindByViewPrivate<T>(string name) where T : Element
        {
            return this.FindByName<T>(name);
        }
    }
}

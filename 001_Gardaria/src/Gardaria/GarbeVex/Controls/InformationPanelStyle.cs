/*
 * Names two styles for an information panel: General and Important.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public enum InformationPanelStyle
    {
        General, Important
    }
}

/*
 * Two visual styles for an information panel: General and Important.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Gardaria.Dictionary.Controls
{
    public enum InformationPanelStyle
    {
        General,
        Important
    }
}

/*
 * Empty TextCell subclass that adds no members to TextCell.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public class GardariaTextCell: TextCell
    {
    }
}

// Ids of the head's resources under Resources/ (the ids aapt would generate).
namespace Gardaria.GarbeVex.Droid
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int menu_copy = 0x7f080001;
            public const int menu_share = 0x7f080002;
            public const int menu_search = 0x7f080003;
            public const int menu_find_on_page = 0x7f080004;
            public const int seekBarFontSize = 0x7f080005;
        }

        public partial class Layout
        {
            public const int font_size_dialog = 0x7f0b0001;
        }

        public partial class Menu
        {
            public const int selection_actions = 0x7f0c0001;
        }
    }
}

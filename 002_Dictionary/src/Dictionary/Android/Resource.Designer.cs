#pragma warning disable 1591

namespace Dictionary.Android {
    
    
    /// <summary>
    ///  AUTO-GENERATED Class, DO NOT EDIT!
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::Xamarin.InAppBilling.Resource.String.library_name = global::Dictionary.Android.Resource.String.library_name;
        }
        
        public partial class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public partial class Color {
            
            // aapt resource value: 0x7f060001
            public const int black = 2131099649;
            
            // aapt resource value: 0x7f060002
            public const int darkgray = 2131099650;
            
            // aapt resource value: 0x7f060003
            public const int gray = 2131099651;
            
            // aapt resource value: 0x7f060004
            public const int lightgray = 2131099652;
            
            // aapt resource value: 0x7f060000
            public const int orange = 2131099648;
            
            // aapt resource value: 0x7f060006
            public const int TabBarButtonTextColor = 2131099654;
            
            // aapt resource value: 0x7f060005
            public const int white = 2131099653;
            
            // aapt resource value: 0x7f060007
            public const int footerTextColor = 2131099655;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int action_menu = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int action_menu_old = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int card_cz = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int card_de = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int card_detail = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int card_en = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int card_es = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int card_fr = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int card_orange = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int card_ru = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int choose_dictionary = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int circle_both_on = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int circle_left_on = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int circle_related = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int circle_right_on = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int circle_trans = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int content_container_background = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int ContentContainerBackgroundDrawable = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int facebook = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int flag_de = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int flag_de_menu = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int flag_en = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int flag_en_menu = 2130837526;
            
            // aapt resource value: 0x7f020017
            public const int flag_es = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int flag_es_menu = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int flag_fr = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int flag_fr_menu = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int flag_ru = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int flag_ru_menu = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int footer_logo = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int icon = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public const int icon_large = 2130837535;
            
            // aapt resource value: 0x7f020020
            public const int info_menu = 2130837536;
            
            // aapt resource value: 0x7f020021
            public const int ProgressBarDrawable = 2130837537;
            
            // aapt resource value: 0x7f020022
            public const int share = 2130837538;
            
            // aapt resource value: 0x7f020023
            public const int speaker = 2130837539;
            
            // aapt resource value: 0x7f020024
            public const int splash = 2130837540;
            
            // aapt resource value: 0x7f020025
            public const int splash_old = 2130837541;
            
            // aapt resource value: 0x7f020026
            public const int SplashDrawable = 2130837542;
            
            // aapt resource value: 0x7f020027
            public const int TabBarButtonBackground = 2130837543;
            
            // aapt resource value: 0x7f020028
            public const int TopBackgroundRepeat = 2130837544;
            
            // aapt resource value: 0x7f020029
            public const int watermark = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public const int watermark_old = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public const int WatermarkDrawable = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public const int widget_card = 2130837548;
            
            // aapt resource value: 0x7f02002d
            public const int widget_de = 2130837549;
            
            // aapt resource value: 0x7f02002e
            public const int widget_en = 2130837550;
            
            // aapt resource value: 0x7f02002f
            public const int widget_es = 2130837551;
            
            // aapt resource value: 0x7f020030
            public const int widget_fr = 2130837552;
            
            // aapt resource value: 0x7f020031
            public const int widget_info = 2130837553;
            
            // aapt resource value: 0x7f020032
            public const int widget_ru = 2130837554;
            
            // aapt resource value: 0x7f020033
            public const int darkbtn = 2130837555;
            
            // aapt resource value: 0x7f020034
            public const int de = 2130837556;
            
            // aapt resource value: 0x7f020035
            public const int detailBtn = 2130837557;
            
            // aapt resource value: 0x7f020036
            public const int fr = 2130837558;
            
            // aapt resource value: 0x7f020037
            public const int relatedBtn = 2130837559;
            
            // aapt resource value: 0x7f020038
            public const int ru = 2130837560;
            
            // aapt resource value: 0x7f020039
            public const int sp = 2130837561;
            
            // aapt resource value: 0x7f02003a
            public const int talnoRio_bottom = 2130837562;
            
            // aapt resource value: 0x7f02003b
            public const int taborange = 2130837563;
            
            // aapt resource value: 0x7f02003c
            public const int us = 2130837564;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f08000e
            public const int FlyOutContainer = 2131230734;
            
            // aapt resource value: 0x7f080000
            public const int FlyOutContent = 2131230720;
            
            // aapt resource value: 0x7f080011
            public const int FlyOutMenu = 2131230737;
            
            // aapt resource value: 0x7f080003
            public const int MenuButton = 2131230723;
            
            // aapt resource value: 0x7f080005
            public const int contentView = 2131230725;
            
            // aapt resource value: 0x7f080007
            public const int descriptionTextView = 2131230727;
            
            // aapt resource value: 0x7f080009
            public const int downloadButton = 2131230729;
            
            // aapt resource value: 0x7f08000a
            public const int downloadProgressBar = 2131230730;
            
            // aapt resource value: 0x7f080008
            public const int flagImageView = 2131230728;
            
            // aapt resource value: 0x7f080006
            public const int footerView = 2131230726;
            
            // aapt resource value: 0x7f080001
            public const int frameLayout1 = 2131230721;
            
            // aapt resource value: 0x7f080004
            public const int headerView = 2131230724;
            
            // aapt resource value: 0x7f080013
            public const int imageView1 = 2131230739;
            
            // aapt resource value: 0x7f080002
            public const int linearLayout1 = 2131230722;
            
            // aapt resource value: 0x7f08000f
            public const int menuFlagImageView = 2131230735;
            
            // aapt resource value: 0x7f080012
            public const int menuListView = 2131230738;
            
            // aapt resource value: 0x7f080010
            public const int menuTextView = 2131230736;
            
            // aapt resource value: 0x7f08000d
            public const int purchaseButton = 2131230733;
            
            // aapt resource value: 0x7f08000b
            public const int searchInfoContainer = 2131230731;
            
            // aapt resource value: 0x7f08000c
            public const int stickerImageView = 2131230732;
            
            // aapt resource value: 0x7f080015
            public const int widget_searchbutton_de = 2131230741;
            
            // aapt resource value: 0x7f080014
            public const int widget_searchbutton_en = 2131230740;
            
            // aapt resource value: 0x7f080018
            public const int widget_searchbutton_es = 2131230744;
            
            // aapt resource value: 0x7f080016
            public const int widget_searchbutton_fr = 2131230742;
            
            // aapt resource value: 0x7f080017
            public const int widget_searchbutton_ru = 2131230743;
            
            // aapt resource value: 0x7f080019
            public const int hiddenFrameLayout = 2131230745;
            
            // aapt resource value: 0x7f08001a
            public const int mainFrameLayout = 2131230746;
            
            // aapt resource value: 0x7f08001b
            public const int MenuBtn = 2131230747;
            
            // aapt resource value: 0x7f08001c
            public const int startLayout = 2131230748;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f030000
            public const int ContentLayout = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int DictionaryDownload = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int DictionaryDownloadProgress = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int DictionarySearch = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int Main = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int MenuItemLayout = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int MenuLayout = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int Splash = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int widget = 2130903048;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7f050002
            public const int app_name = 2131034114;
            
            // aapt resource value: 0x7f050005
            public const int direction_both = 2131034117;
            
            // aapt resource value: 0x7f050004
            public const int direction_czech = 2131034116;
            
            // aapt resource value: 0x7f050009
            public const int download = 2131034121;
            
            // aapt resource value: 0x7f050008
            public const int download_error_message = 2131034120;
            
            // aapt resource value: 0x7f050001
            public const int hello = 2131034113;
            
            // aapt resource value: 0x7f050000
            public const int library_name = 2131034112;
            
            // aapt resource value: 0x7f05000a
            public const int purchaseButton = 2131034122;
            
            // aapt resource value: 0x7f050007
            public const int related_translations = 2131034119;
            
            // aapt resource value: 0x7f050006
            public const int translations = 2131034118;
            
            // aapt resource value: 0x7f050003
            public const int widget_name = 2131034115;
            
            // aapt resource value: 0x7f05000b
            public const int Related = 2131034123;
            
            // aapt resource value: 0x7f05000c
            public const int WordAndExample = 2131034124;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f070006
            public const int AboutTextAppearance = 2131165190;
            
            // aapt resource value: 0x7f070002
            public const int CardContentTextAppearance = 2131165186;
            
            // aapt resource value: 0x7f070003
            public const int CardGrammarTextAppearance = 2131165187;
            
            // aapt resource value: 0x7f070001
            public const int CardHeaderTextAppearance = 2131165185;
            
            // aapt resource value: 0x7f070004
            public const int HeaderTextAppearance = 2131165188;
            
            // aapt resource value: 0x7f070005
            public const int MenuItemTextAppearance = 2131165189;
            
            // aapt resource value: 0x7f070000
            public const int Theme_Splash = 2131165184;
            
            // aapt resource value: 0x7f070007
            public const int HeaderText = 2131165191;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f040000
            public const int accessoryservices = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int widget_dictionary = 2130968577;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591

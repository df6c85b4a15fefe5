/*
 * Builds the flyout menu inside the main container's menu area and handles its taps. The list has
 * one row for each entry of DictionaryManager.Instance.Dictionaries and then a final About row, so
 * a row and a tap share one index: any position below the dictionary count picks that dictionary,
 * and the last position picks About. A tap first closes the flyout through ToggleMenu and then
 * presents a new DictionaryContent or AboutContent in the main container. The adapter reads the
 * dictionary list again on every call instead of keeping its own copy.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// The flyout menu: one row per dictionary, then About; a tap closes the menu and presents
	/// that page.
	/// </summary>
	public class MenuController
	{
		MainActivity activity;
		FlyOutMenu.FlyOutContainer flyoutContainer;
		MainContainer mainContainer;

		public MenuController(MainActivity activity, FlyOutMenu.FlyOutContainer flyoutContainer, MainContainer mainContainer)
		{
			this.activity = activity;
			this.flyoutContainer = flyoutContainer;
			this.mainContainer = mainContainer;

			// With attachToRoot set to true, the menu layout is added into MenuViewContainer,
			// which is why the list is then looked up there and not in the activity.
			activity.LayoutInflater.Inflate (Resource.Layout.MenuLayout, mainContainer.MenuViewContainer, true);
			var menuList = mainContainer.MenuViewContainer.FindViewById<ListView> (Resource.Id.menuListView);
			menuList.Adapter = new MenuAdapter (activity);
			// With the five dictionaries that DictionaryManager creates, positions 0 to 4 open a
			// dictionary and position 5 opens About.
			menuList.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
				ToggleMenu (false);
				var dictionaries = DictionaryManager.Instance.Dictionaries;
				if (e.Position < dictionaries.Count) {
					new DictionaryContent (mainContainer, dictionaries [e.Position]).Present ();
				} else {
					new AboutContent (mainContainer).Present ();
				}
			};
		}

		public bool IsOpened {
			get { return flyoutContainer.AnimatedOpened; }
		}

		public void ToggleMenu(bool opened)
		{
			flyoutContainer.AnimatedOpened = opened;
		}

		class MenuAdapter : BaseAdapter<string>
		{
			Activity activity;

			public MenuAdapter(Activity activity)
			{
				this.activity = activity;
			}

			public override int Count {
				// The extra row is About, so five dictionaries give a Count of 6.
				get { return DictionaryManager.Instance.Dictionaries.Count + 1; }
			}

			public override string this[int position] {
				get {
					var dictionaries = DictionaryManager.Instance.Dictionaries;
					// Positions past the dictionaries show the localized About text, which keeps
					// the row labels in step with the click handler.
					return position < dictionaries.Count ? dictionaries [position].Name : LocalizationManager.Instance.GetText ("About");
				}
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// A recycled row is reused as it is, and only its image and text are reset below,
				// so the two views must exist in every row.
				var view = convertView ?? activity.LayoutInflater.Inflate (Resource.Layout.MenuItemLayout, null);
				var dictionaries = DictionaryManager.Instance.Dictionaries;
				// Dictionary rows take their flag from MenuFlags by Id, so every dictionary Id
				// needs a key there; the About row uses the info icon.
				view.FindViewById<ImageView> (Resource.Id.menuFlagImageView).SetImageResource (position < dictionaries.Count ? MenuFlags [dictionaries [position].Id] : Resource.Drawable.info_menu);
				view.FindViewById<TextView> (Resource.Id.menuTextView).Text = this [position];
				return view;
			}

			/// <summary>
			/// Its keys are the same five ids that DictionaryManager creates.
			/// </summary>
			static readonly System.Collections.Generic.Dictionary<string, int> MenuFlags = new System.Collections.Generic.Dictionary<string, int> {
				{ "en", Resource.Drawable.flag_en_menu },
				{ "de", Resource.Drawable.flag_de_menu },
				{ "es", Resource.Drawable.flag_es_menu },
				{ "fr", Resource.Drawable.flag_fr_menu },
				{ "ru", Resource.Drawable.flag_ru_menu }
			};
		}
	}
}

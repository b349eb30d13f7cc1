/*
 * Feeds a list view from a string array, with each row showing its string as a title next to an
 * action button. Row 0's button reads ADD, and the other rows keep the label their layout defines.
 * A button click raises OnButtonClicked with that row's position.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Views;

namespace ElbeRel
{
	public class CustomClickableAdapter : BaseAdapter {

		public event EventHandler<EventArgsItemSelect> OnButtonClicked;

		CaldeNorApp app;
		string[] items;
		Activity context;

		int item_resource;
		// The action button's label as the row layout gives it, for every row but the first.
		string button_text;

		public CustomClickableAdapter(Activity context, int item_resource, string[] items) : base() {
			this.context = context;
			this.items = items;
			this.item_resource = item_resource;

			app = (CaldeNorApp) Android.App.Application.Context;
		}


		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count
		{
			get { return items.Length; }
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return items[position];
		}

		public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
		{
			var view = convertView;
			bool new_view = false;

			if (view == null)
			{
				view = context.LayoutInflater.Inflate( item_resource, parent, false);
				new_view = true;
			}

			var title = view.FindViewById<TextView>(Resource.Id.main_title);
			title.Text = items[position];
			title.Typeface = app.main_font;

			Button button = view.FindViewById<Button>( Resource.Id.action_button );
			button.Typeface = app.main_bold_font;
			// Captured only from freshly inflated rows, because a recycled row may already show
			// ADD.
			if( new_view )
				button_text = button.Text;
			if( position == 0 )
				button.Text = "ADD";
			else
				button.Text = button_text;

			// The position is kept as a tag and read at click time, so the one handler attached at
			// inflation still reports the right row after the view is recycled.
			button.SetTag( Resource.Id.position, position );
			// Attaching only on new views keeps recycled rows from gathering extra handlers.
			if( new_view )
			{
				button.Click += (sender, e) =>
				{
					Button clicked_button = (Button) sender;
					var button_position = (int) clicked_button.GetTag( Resource.Id.position );

					EventArgsItemSelect args = new EventArgsItemSelect();
					args.position = button_position;

					OnButtonClicked( this, args );
				};
			}

			return view;
		}
	}

	public class EventArgsItemSelect : EventArgs
	{
		public int position { get; set; }
	}
}

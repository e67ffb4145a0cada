/*
 * Binds a list of voice entries to ListView rows, and each row shows a flag, a language name, an
 * engine name and a status glyph. Callers load entries with AddItems and mark the chosen voice
 * with SetActive. Both methods then call NotifyDataSetChanged, so the list redraws through
 * GetView. GetView inflates a row once and caches its child views in a ViewHolder kept as a tag;
 * when the row is reused it only rebinds values for the new position.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SpeedcamApp.Activities;
using System.Collections.Generic;
using Utils;

// ReSharper disable ConvertToAutoProperty
// ReSharper disable ConvertToAutoPropertyWhenPossible

namespace SpeedcamApp.Adapter
{
	internal sealed class PhrasesAdapter : BaseAdapter<object>
	{
	    readonly LayoutInflater _inflater;
		/// <summary>
		/// Count, the indexer, GetView and SetActive all read this list; AddItems is the only
		/// method that changes its contents.
		/// </summary>
		private readonly List<A.VoiceInfo> _items = new List<A.VoiceInfo>();

		public PhrasesAdapter(LayoutInflater inflater)
		{
		    this._inflater = inflater;
		}

		/// <summary>
		/// A non-null list is appended to the current entries rather than replacing them, so
		/// loading the same list twice shows each voice twice; null is the only way to empty the
		/// list.
		/// </summary>
		public void AddItems(IList<A.VoiceInfo> items)
		{
			if (items != null)
				_items.AddRange(items);
			else
				_items.Clear();

			NotifyDataSetChanged();
		}

		public override long GetItemId(int position)
		{
			// Every row reports the same id of -1.
			return -1;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder = null;
			View itemView = convertView;

			// Re-use view from list
			if (null != itemView)
			{
				// The holder was attached under tag_list_item when this view was first inflated,
				// so reused rows skip the FindViewById lookups.
				holder = (ViewHolder) itemView.GetTag(Resource.Id.tag_list_item);
			}
				// Inflate new view
			else
			{
                itemView = _inflater.Inflate(Resource.Layout.item_phrases, null);

				// Prepare new holder
				holder = new ViewHolder();
				holder.TextName = itemView.FindViewById<TextView>(Resource.Id.tvPhraseName);
				holder.TextEngineName = itemView.FindViewById<TextView>(Resource.Id.tvTtsEngine);
				holder.Flag = itemView.FindViewById<ImageView>(Resource.Id.ivFlag);
				holder.Status = itemView.FindViewById<TextView>(Resource.Id.tvStatus);
				// The typeface is applied once, when the row is inflated; recycled rows keep it.
				holder.Status.SetTypeface(BaseActivity.FontCyradex, TypefaceStyle.Normal);

                itemView.SetTag(Resource.Id.tag_list_item, holder);
            }

			// Each child view is null-checked because a layout without that id leaves the holder
			// field null, and that row then shows only the views it has.
			if (null != holder.Flag)
				holder.Flag.SetImageResource(_items[position].FlagDrawable);

			if (null != holder.TextName)
				holder.TextName.Text = _items[position].LangName;

			if (null != holder.TextEngineName)
				holder.TextEngineName.Text = _items[position].EngineName;

			if (null != holder.Status)
			{
                // Selection takes priority over install state: an entry that is selected and not
                // installed shows Selected, not Download, and an installed, unselected entry shows
                // an empty status.
                if (_items[position].IsSelected)
                    holder.Status.Text = CharacterUtils.Selected;
                else if (_items[position].Installed == false)
                    holder.Status.Text = CharacterUtils.Download;
				else
					holder.Status.Text = string.Empty;
			}

			return itemView;
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override object this[int position]
		{
			get { return _items[position]; }
		}

        public void SetActive(A.VoiceInfo activeItem)
        {
            foreach (var item in _items)
            {
                // An entry counts as active only when both Engine and VoiceCode match; a null
                // activeItem clears the mark on every entry.
                item.IsSelected = (activeItem != null && item.Engine.Equals(activeItem.Engine) && item.VoiceCode.Equals(activeItem.VoiceCode));   
            }

            NotifyDataSetChanged();
        }

		// View holder pattern used for more optimal ListView list items update
		private class ViewHolder : Object
		{
			public TextView TextName;
			public TextView TextEngineName;
			public ImageView Flag;
			public TextView Status;
		}
	}
}

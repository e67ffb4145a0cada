/*
 * Builds one menu row for each value of the MenuID enum, as a BaseAdapter for a list-style view.
 * Count is the number of enum names, and GetView maps a row position to the enum value at that
 * index, inflating a fresh row layout and setting its label and icon. The Premium row alone
 * depends on state outside the adapter: it blocks on the InAppPurchaseManager passed to the
 * constructor to choose between the unlocked and locked label, colour and icon.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using Utils;
using Resource = SpeedcamApp.Resource;

namespace A
{
    class MenuAdapter : BaseAdapter
    {
        LayoutInflater inflater;

        InAppPurchaseManager premiumService;

        public MenuAdapter(InAppPurchaseManager premiumService)
        {           
            // The service is cast to LayoutInflater, so a lookup that returns any other type
            // throws InvalidCastException here, when the adapter is constructed.
            this.inflater = (LayoutInflater)Android.App.Application.Context.GetSystemService(XF.K(4572));
            this.premiumService = premiumService;
        }

        /// <summary>
        /// Rows have no backing data objects; each row is derived from its position alone, so no
        /// item is returned.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The position doubles as the row id, so ids run from 0 to Count - 1.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Enum.GetValues returns the values sorted by their underlying number, so position 0
            // is the MenuID with the lowest value, not necessarily the first one declared. A
            // position at or past the array length throws IndexOutOfRangeException.
            SpeedcamApp.AndroidComponents.MenuID menuId = (SpeedcamApp.AndroidComponents.MenuID)Enum.GetValues(typeof(SpeedcamApp.AndroidComponents.MenuID)).GetValue(position);

            // convertView is ignored, so every call inflates a new row instead of reusing a
            // recycled one.
            Android.Views.View v = inflater.Inflate(Resource.Layout.ViewMenuButton, null);
            // Disposing the ImageView and TextView wrappers at the end of these blocks does not
            // remove those views from v, which is still returned with them set up.
            using (ImageView imageView = v.FindViewById<ImageView>(Resource.Id.imageView_menubtn))
            {
                using (TextView item = v.FindViewById<TextView>(Resource.Id.textView_menubtn))
                {
                    item.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Normal);
                    // A MenuID with no case here keeps the text and image defined in the
                    // ViewMenuButton layout.
                    switch (menuId)
                    {
                        case SpeedcamApp.AndroidComponents.MenuID.Recordings:
                            item.SetText(Resource.String.menutextview2);
                            imageView.SetImageResource(Resource.Drawable.menu2_recorded);
                            break;
                        case SpeedcamApp.AndroidComponents.MenuID.Triplogs:
                            item.SetText(Resource.String.menutextview5);
                            imageView.SetImageResource(Resource.Drawable.menu5_triplog);
                            break;
                        case SpeedcamApp.AndroidComponents.MenuID.Settings:
                            item.SetText(Resource.String.menutextview4);
                            imageView.SetImageResource(Resource.Drawable.menu4_settings);
                            break;
                        case SpeedcamApp.AndroidComponents.MenuID.Navigation:
                            item.SetText(Resource.String.menutextview7);
                            imageView.SetImageResource(Resource.Drawable.menu7b_route);
                            break;
                        case SpeedcamApp.AndroidComponents.MenuID.Premium:
                            String name = string.Empty;

                            // Unlocked only when premium and not in trial. Reading .Result waits
                            // for both tasks before the row is returned.
                            if (this.premiumService.IsPremiumAsync().Result == true && !this.premiumService.IsTrialActiveAsync().Result)
                            {
                                name = this.inflater.Context.Resources.GetString(Resource.String.menutextview3_premium_unlocked);
                                item.SetTextColor(Color.ParseColor(XF.K(18393)));
                                imageView.SetImageResource(Resource.Drawable.menu3b_premium_unlocked);
                            }
                            else
                            {
                                name = this.inflater.Context.Resources.GetString(Resource.String.menutextview3_premium_locked);
                                item.SetTextColor(Color.ParseColor(XF.K(18408)));
                                imageView.SetImageResource(Resource.Drawable.menu3_premium_locked);
                            }

                            // Only this row's label is upper-cased in code, using the current
                            // culture; the other rows show their string resources as written.
                            item.Text = name.ToUpper();
                            break;


                        case SpeedcamApp.AndroidComponents.MenuID.Help:
                            item.SetText(Resource.String.menutextview6);
                            imageView.SetImageResource(Resource.Drawable.menu6_help);
                            break;
                    }
                }
            }
            return v;
        }

        public override int Count
        {
            get
            {
                // Counts enum names, so adding a MenuID member adds a row even without a matching
                // case in GetView.
                return Enum.GetNames(typeof(SpeedcamApp.AndroidComponents.MenuID)).Length;
            }
        }
    }
}

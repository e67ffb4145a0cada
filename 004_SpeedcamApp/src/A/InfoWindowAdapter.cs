/*
 * Holds a context wrapper and obtains a LayoutInflater from it through the system service named by
 * XF.K(4572), for use by the map's info window adapter.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using System;

namespace A
{
    partial class InfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        Android.Content.ContextWrapper contextWrapper;
        Android.Views.LayoutInflater layoutInflater;

        public InfoWindowAdapter(Android.Content.ContextWrapper context)
        {
            contextWrapper = context;
            layoutInflater = (LayoutInflater)contextWrapper.GetSystemService(XF.K(4572));
        }
    }

}

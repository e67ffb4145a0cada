using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidServices
{
}

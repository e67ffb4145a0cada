using System;
using Android.App;
using Java.Net;
using Object = Java.Lang.Object;

namespace AndroidServices
{
}

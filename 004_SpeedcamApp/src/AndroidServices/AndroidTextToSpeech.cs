using System;
using Android.App;
using Android.OS;
using Android.Speech;
using Android.Speech.Tts;
using AndroidServices;
using Java.Util;
using Object = Java.Lang.Object; 

namespace AndroidServices
{
}

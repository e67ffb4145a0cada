#pragma warning disable 1591

namespace EventHub
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class String
		{
			
			// aapt resource value: 0x7f040001
			public static int ApplicationName = 2130837505;
			
			// aapt resource value: 0x7f040000
			public static int Hello = 2130837504;
		}
	}
}

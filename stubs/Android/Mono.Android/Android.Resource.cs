// Stand-in for Mono.Android: Android.Resource (the framework's resource ids that the code names) and
// Android.Annotation.TargetApiAttribute.
using System;

namespace Android
{
	/// <summary>The framework's resource ids, with Android's values.</summary>
	public sealed class Resource
	{
		private Resource()
		{
		}

		public sealed class Attribute
		{
			public const int ActionBarSize = 16843499;
			public const int StatePressed = 16842919;

			private Attribute()
			{
			}
		}

		public sealed class Drawable
		{
			public const int EditboxDropdownDarkFrame = 17301529;

			private Drawable()
			{
			}
		}

		public sealed class Id
		{
			public const int Home = 16908332;
			public const int Icon = 16908294;
			public const int Text1 = 16908308;

			private Id()
			{
			}
		}

		public sealed class Layout
		{
			public const int ActivityListItem = 17367040;
			public const int SimpleListItem1 = 17367043;

			private Layout()
			{
			}
		}

		public sealed class Style
		{
			public const int ThemeTranslucentNoTitleBarFullscreen = 16973841;

			private Style()
			{
			}
		}
	}
}

namespace Android.Annotation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field)]
	public sealed class TargetApiAttribute : Attribute
	{
		public int Value { get; set; }
	}
}

// Stand-in for Mono.Android: Android.Resource (the framework's resource ids that the code names) and
// Android.Annotation.TargetApiAttribute.
using System;

namespace Android
{
	/// <summary>The framework's resource ids: plain distinct numbers, as no framework resource is shipped.</summary>
	public sealed class Resource
	{
		private Resource()
		{
		}

		public sealed class Attribute
		{
			public const int ActionBarSize = 1;
			public const int StatePressed = 2;

			private Attribute()
			{
			}
		}

		public sealed class Drawable
		{
			public const int EditboxDropdownDarkFrame = 3;

			private Drawable()
			{
			}
		}

		public sealed class Id
		{
			public const int Home = 4;
			public const int Icon = 5;
			public const int Text1 = 6;

			private Id()
			{
			}
		}

		public sealed class Layout
		{
			public const int ActivityListItem = 7;
			public const int SimpleListItem1 = 8;

			private Layout()
			{
			}
		}

		public sealed class Style
		{
			public const int ThemeTranslucentNoTitleBarFullscreen = 9;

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

// Stand-in for Mono.Android: Java.Net, which the code only names.
namespace Java.Net
{
	/// <summary>Only its namespace is named by the code.</summary>
	public sealed class URL : Java.Lang.Object
	{
		private URL()
		{
		}
	}
}

// Stand-in for the Facebook SDK for Unity (Facebook.Unity): src only imports the namespace (Character.cs); C# needs one type in it for the using to compile.
namespace Facebook.Unity
{
	/// <summary>
	/// Empty here; the SDK's FB has members such as Init.
	/// </summary>
	public static class FB { }
}

// Stand-in for com.ootii.Messages (ootii message dispatcher): src only imports the namespace (PetStory7.cs); C# needs one type in it for the using to compile.
namespace com.ootii.Messages
{
	public static class MessageDispatcher { }
}

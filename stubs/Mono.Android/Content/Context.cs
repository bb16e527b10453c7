// Stand-in for Android.Content: contexts, intents and broadcasts.
namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
	}

	public class ContextWrapper : Context
	{
	}
}

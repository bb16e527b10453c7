// Stand-in for Android.App: activities and their lifecycle on the one UI thread.
using Android.Content;

namespace Android.App
{
	public class Activity : ContextWrapper
	{
	}
}

// Stand-in for Android's main looper: one UI thread runs posted work in order, and async
// continuations started on it come back to it, as on Android.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace StandIn
{
	public static class Looper
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		static Thread ui;

		/// <summary>Where an exception thrown by posted work is reported (the host prints it).</summary>
		public static Action<Exception> Crash = e => Console.Error.WriteLine ("EXCEPTION: " + e);

		public static bool OnUiThread { get { return Thread.CurrentThread == ui; } }

		public static void Start ()
		{
			ui = new Thread (() => {
				SynchronizationContext.SetSynchronizationContext (new UiContext ());
				foreach (var a in queue.GetConsumingEnumerable ()) {
					try {
						a ();
					} catch (Exception e) {
						Crash (e);
					}
				}
			}) { IsBackground = true, Name = "main" };
			ui.Start ();
		}

		public static void Post (Action a) { queue.Add (a); }

		/// <summary>Runs on the UI thread now, or posts from any other thread.</summary>
		public static void Run (Action a)
		{
			if (OnUiThread)
				a ();
			else
				Post (a);
		}

		/// <summary>Runs a on the UI thread and waits for it and for the work it set off there.</summary>
		public static void Invoke (Action a)
		{
			var done = new ManualResetEventSlim ();
			Exception error = null;
			Action drain = null;
			drain = () => {
				if (queue.Count > 0)
					Post (drain);
				else
					done.Set ();
			};
			Post (() => {
				try { a (); } catch (Exception e) { error = e; }
				Post (drain);
			});
			done.Wait ();
			if (error != null)
				throw error;
		}

		class UiContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) { Looper.Post (() => d (state)); }
			public override SynchronizationContext CreateCopy () { return this; }
		}
	}
}

// Stand-in for the Java exceptions com.ralnono.smartcard.ReaderException and RemovedCardException:
// each carries a message and a cause.
namespace com.ralnono.smartcard
{
	public class ReaderException : java.lang.Exception
	{
		public ReaderException () { }
		public ReaderException (string message) : base (message) { }
		public ReaderException (string message, java.lang.Throwable cause) : base (message, cause) { }
		public ReaderException (java.lang.Throwable cause) : base (cause) { }
	}

	public class RemovedCardException : ReaderException
	{
		public RemovedCardException () { }
		public RemovedCardException (string message) : base (message) { }
		public RemovedCardException (string message, java.lang.Throwable cause) : base (message, cause) { }
		public RemovedCardException (java.lang.Throwable cause) : base (cause) { }
	}
}

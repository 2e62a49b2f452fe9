// Stand-in for Unity.PlatformToolkit's exceptions: the failures that the platform's account and
// saving calls report.
using System;

namespace Unity.PlatformToolkit
{
	public class InvalidAccountException : Exception
	{
		public InvalidAccountException(string message = null) : base(message) { }
	}

	public class InvalidSystemException : Exception
	{
		public InvalidSystemException(string message = null) : base(message) { }
	}

	public class UserRefusalException : Exception
	{
		public UserRefusalException(string message = null) : base(message) { }
	}

	public class TemporarilyUnavailableException : Exception
	{
		public TemporarilyUnavailableException(string message = null) : base(message) { }
	}

	public class NotEnoughSpaceException : Exception
	{
		public NotEnoughSpaceException(string message = null) : base(message) { }
	}
}

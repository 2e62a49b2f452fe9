// Stand-in for Unity.PlatformToolkit's exceptions: the failures that the platform's account and
// saving calls report.
using System;

namespace Unity.PlatformToolkit
{
	public class InvalidAccountException : Exception
	{
	}

	public class InvalidSystemException : Exception
	{
	}

	public class UserRefusalException : Exception
	{
	}

	public class TemporarilyUnavailableException : Exception
	{
	}

	public class NotEnoughSpaceException : Exception
	{
		public NotEnoughSpaceException(string message = null) : base(message) { }
	}
}

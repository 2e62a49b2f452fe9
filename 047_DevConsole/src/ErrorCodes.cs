/*
 * Integer result codes returned by the console and its commands, where zero means success.
 */
namespace DevConsole
{
	public static class ErrorCodes
	{
		public const int OK = 0;
		
		public const int WrongArgument = 1;

		public const int MissingArgument = 5;
		
		public const int EmptyInput = 2;
		
		public const int UnknownCommand = 3;

		public const int Error = 4;
	}
}

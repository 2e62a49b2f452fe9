namespace DevConsole
{
	/// <summary>
	/// Names the save-system commands return; the values are the console's ErrorCodes.
	/// </summary>
	public static class ReturnProcessErrorCode
	{
		public const int ProcessSuccessful = ErrorCodes.OK;

		public const int ProcessErrorMissingArgument = ErrorCodes.MissingArgument;
	}
}

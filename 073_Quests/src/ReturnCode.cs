namespace Ralvizo.Debug
{
    /// <summary>
    /// Results of the dev-console commands, with the values of DevConsole.ErrorCodes.
    /// </summary>
    public enum ReturnCode
    {
        Success = 0,
        ValueInvalid = 1,
        TooFewArguments = 5
    }
}

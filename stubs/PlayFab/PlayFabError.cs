// Stand-in for PlayFab's PlayFabError and PlayFabErrorCode: the error a call's error callback gets,
// with the codes that the game's code checks and the in-memory server gives.
namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Success = 0,
		InvalidParams = 1000,
		AccountNotFound = 1001,
		InvalidEmailAddress = 1005,
		EmailAddressNotAvailable = 1006,
		InvalidUsername = 1007,
		InvalidPassword = 1008,
		NotAuthenticated = 1074,
		InvalidEmailOrPassword = 1142,
		CloudScriptNotFound = 1218,
		EntityProfileVersionMismatch = 1302,
		NoEntityFileOperationPending = 1400
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public object CustomData;

		public override string ToString() => Error + ": " + ErrorMessage;
	}
}

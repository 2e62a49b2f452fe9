using System;
using UniRx;

namespace Tools
{
	/// <summary>
	/// Process-wide events of the game itself, e.g. the request to exit (Utils.ExitGame with onlyNotify).
	/// </summary>
	public class MainEvents
	{
		#region singleton implementation

		private static MainEvents _instance;

		public static MainEvents Instance => _instance ??= new MainEvents();

		#endregion
		#region events

		private readonly Subject<Unit> _exitGame = new Subject<Unit>();

		public IObservable<Unit> ExitGame => _exitGame;

		#endregion
		#region public methods

		public void NotifyExitGame()
			=> _exitGame.OnNext(Unit.Default);

		#endregion
	}
}

/*
 * Trigger target that uploads the shared timer's value, in whole seconds, through a sibling
 * IScoreUploader.
 */
using Tools;
using UnityEngine;

namespace TimeTools
{
	[RequireComponent(typeof(IScoreUploader))]
	public class TimeBasedScoreUploader : MonoBehaviour, ITriggerable
	{
		[SerializeField]
		private TimeReactiveVariable _timerVariable;

		public bool HasNoEffect()
		{
			return false;
		}

		public void Trigger(GameObject source)
		{
			UploadScore();
		}

		public void UploadScore()
		{
			// Rounds to the nearest second, so 12.4 s uploads 12.
			GetComponent<IScoreUploader>()
				.UploadScore(Mathf.RoundToInt((float)_timerVariable.Value.TotalSeconds));
		}
	}
}

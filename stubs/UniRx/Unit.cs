// Stand-in for UniRx.Unit: the value of a stream that carries no data.
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static Unit Default => default;

		public bool Equals(Unit other) => true;

		public override bool Equals(object obj) => obj is Unit;

		public override int GetHashCode() => 0;

		public override string ToString() => "()";
	}
}

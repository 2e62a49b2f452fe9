// Stand-in for UniRx.Pair<T>: the previous and current values that Pairwise emits.
namespace UniRx
{
	public readonly struct Pair<T>
	{
		public T Previous { get; }

		public T Current { get; }

		public Pair(T previous, T current)
		{
			Previous = previous;
			Current = current;
		}
	}
}

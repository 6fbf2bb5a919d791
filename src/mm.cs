using System.Collections.Generic;

/// <summary>
/// Three values taken together as one key: two keys are equal when all three values are equal, so
/// it can group items by several fields at once.
/// </summary>
public class mm<T1, T2, T3>
{
	private readonly T1 first;
	private readonly T2 second;
	private readonly T3 third;

	public mm(T1 first, T2 second, T3 third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public override bool Equals(object obj)
	{
		mm<T1, T2, T3> other = obj as mm<T1, T2, T3>;
		return other != null
			&& EqualityComparer<T1>.Default.Equals(first, other.first)
			&& EqualityComparer<T2>.Default.Equals(second, other.second)
			&& EqualityComparer<T3>.Default.Equals(third, other.third);
	}

	public override int GetHashCode()
	{
		int hash = 17;
		hash = hash * 31 + EqualityComparer<T1>.Default.GetHashCode(first);
		hash = hash * 31 + EqualityComparer<T2>.Default.GetHashCode(second);
		hash = hash * 31 + EqualityComparer<T3>.Default.GetHashCode(third);
		return hash;
	}
}

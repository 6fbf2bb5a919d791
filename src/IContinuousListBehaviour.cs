/*
 * Layout strategy for a pooled scrolling list: the panel gives the pool size, and the strategy
 * sets item positions, handles scroll steps and repositions items in a coroutine.
 */
using System.Collections;
using UnityEngine;

public interface IContinuousListBehaviour
{
	IEnumerator Reposition();
	void ProcessScrollNext(int itemDataIndex);
	void ProcessScrollBack(int itemDataIndex);
	int CalculatePoolSize(UIPanel panel);
	Vector3 GetNextLocalPosition(int itemIndex, int newIndex, int oldIndex);
}

/*
 * Base for chained steps; SetNextProcess stores the successor a subclass may call.
 */
using UnityEngine;

public abstract class AProcessChain
{
	protected AProcessChain successor;

	public abstract void ProcessRequest();

	public void SetNextProcess(AProcessChain processChain)
	{
		this.successor = processChain;
	}
}

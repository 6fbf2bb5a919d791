public class DelayManager<T>
{
	private struct DelayData
	{
		public float delay;
		public int id;
		public T data;
	}
	
	// Private member data
	private DelayData[] delayData;
	
	public DelayManager(int maxBuffer, OnExecuteDelegate onExecute)
	{
		// Allocate a fixed sized buffer
		delayData = new DelayData[maxBuffer];
		OnExecute = onExecute;
	}
	
	public delegate void OnExecuteDelegate(int id, T data);
	
	public OnExecuteDelegate OnExecute
	{
		get;
		set;
	}
	
	// Update the manager (decremented all delays and executes expired delays
	public void Update()
	{
		for (int i = 0; i < delayData.Length; i++)
		{
			if (delayData[i].delay <= 0)
			{
				continue;
			}
			
			delayData[i].delay -= M3Time.deltaTime;
			
			if (delayData[i].delay <= 0)
			{
				OnExecute(delayData[i].id, delayData[i].data);
			}
		}
	}
	
	// Add an event to the list of managed events
	public void AddEvent(float delay, int id, T data)
	{
		for (int i = 0; i < delayData.Length; i++)
		{
			if (delayData[i].delay > 0)
			{
				continue;
			}
			
			delayData[i].delay = delay;
			delayData[i].id = id;
			delayData[i].data = data;
			return;
		}
	}
	
	// Wipeout any events currently being managed
	public void Clear()
	{
		for (int i = 0; i < delayData.Length; i++)
		{
			delayData[i].delay = 0;
			delayData[i].id = 0;
			delayData[i].data = default(T);
		}
	}
}

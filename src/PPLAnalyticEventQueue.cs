using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// A first-in first-out queue of analytics events that can be saved to and loaded from a JSON file
/// (none when the directory or file name is empty). Batches are served from the front;
/// GetNextBatch with markForRemoval remembers the batch size so that RemoveLastBatch drops exactly
/// the events that were posted.
/// </summary>
public class PPLAnalyticEventQueue
{
	private string directory;
	private string fileName;
	private List<PPLAnalyticEvent> queue = new List<PPLAnalyticEvent>();
	private int lastBatchCount = -1;
	private readonly object fileLock = new object();

	public PPLAnalyticEventQueue(string directory, string fileName)
	{
		this.directory = directory;
		this.fileName = fileName;
	}

	public int Count
	{
		get { return queue.Count; }
	}

	public void Enqueue(PPLAnalyticEvent analyticEvent)
	{
		queue.Add(analyticEvent);
	}

	public PPLAnalyticEvent Dequeue()
	{
		if (queue.Count == 0)
		{
			return null;
		}
		PPLAnalyticEvent first = queue[0];
		queue.RemoveAt(0);
		if (lastBatchCount > 0)
		{
			lastBatchCount--;
		}
		return first;
	}

	public PPLAnalyticEvent[] GetNextBatch(int count, bool markForRemoval)
	{
		int size = Mathf.Clamp(count, 0, queue.Count);
		if (markForRemoval)
		{
			lastBatchCount = size;
		}
		return queue.Take(size).ToArray();
	}

	public void RemoveLastBatch()
	{
		if (lastBatchCount < 0)
		{
			return;
		}
		queue.RemoveRange(0, Mathf.Clamp(lastBatchCount, 0, queue.Count));
		lastBatchCount = -1;
	}

	public void RemoveAnalyticEvent(PPLAnalyticEvent analyticEvent)
	{
		int index = queue.FindIndex(e => e.Compare(analyticEvent));
		if (index < 0)
		{
			return;
		}
		queue.RemoveAt(index);
		if (lastBatchCount > index)
		{
			lastBatchCount--;
		}
	}

	public void Clear()
	{
		queue.Clear();
		lastBatchCount = -1;
	}

	public void Load()
	{
		string path = GetPath();
		if (path == null || !File.Exists(path))
		{
			return;
		}

		try
		{
			string text;
			lock (fileLock)
			{
				text = File.ReadAllText(path);
			}
			PPLAnalyticEvent[] loaded = string.IsNullOrEmpty(text) ? null : JsonReader.Deserialize<PPLAnalyticEvent[]>(text);
			if (loaded != null)
			{
				queue.InsertRange(0, loaded.Where(e => e != null && !queue.Any(q => q.Compare(e))));
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("PPLAnalyticEventQueue.Load | cache could not be read: " + e.Message);
		}
	}

	public void Save()
	{
		string path = GetPath();
		if (path == null)
		{
			return;
		}

		string text = JsonWriter.Serialize(queue.ToArray());
		if (PPLSDKConfig.inst.ThreadedAnalyticCacheOperation)
		{
			ThreadPool.QueueUserWorkItem(state => Write(path, text));
		}
		else
		{
			Write(path, text);
		}
	}

	public string LogContents()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < queue.Count; i++)
		{
			sb.AppendLine(queue[i].event_name + " " + queue[i].event_uuid + " " + queue[i].timestamp);
		}
		return sb.ToString();
	}

	private void Write(string path, string text)
	{
		try
		{
			lock (fileLock)
			{
				Directory.CreateDirectory(directory);
				File.WriteAllText(path, text);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("PPLAnalyticEventQueue.Save | cache could not be written: " + e.Message);
		}
	}

	private string GetPath()
	{
		if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(fileName))
		{
			return null;
		}
		return Path.Combine(directory, fileName);
	}
}

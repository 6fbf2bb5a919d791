using System.Collections.Generic;

/// <summary>
/// The dictionary type of the player's level progress (PlayerProgress.AllLevelsData); the save data
/// writes it as any dictionary.
/// </summary>
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}

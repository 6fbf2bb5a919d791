/*
 * ScriptableObject singleton, loaded from Resources as "GameData", that holds named settings
 * persisted as strings in PlayerPrefs. Each setting loads on first access, and settings flagged as
 * UI data are mirrored to UIDataManager on load and save.
 */
using System;
using UnityEngine;

public class GameData : ScriptableObject
{
    private static GameData _instance = null;
    private bool initialized = false;

    public GameMetaData[] gameMetaData = new GameMetaData[0];

    /// <summary>
    /// The first access loads the asset and runs Initialize, which reads every entry from
    /// PlayerPrefs.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<GameData>("GameData");
                _instance.Initialize();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Linear search by key returning the first match, or null if no entry has that key.
    /// </summary>
    public GameMetaData this[string key]
    {
        get
        {
            for (int i = 0; i < this.gameMetaData.Length; i++)
            {
                if (this.gameMetaData[i].gameDataKey.Equals(key))
                {
                    return this.gameMetaData[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The initialized flag makes repeat calls return at once, so entries are read from PlayerPrefs
    /// only once per instance.
    /// </summary>
    public void Initialize()
    {
        if (this.initialized)
        {
            return;
        }

        for (int i = 0; i < this.gameMetaData.Length; i++)
        {
            this.gameMetaData[i].Load();
        }

        this.initialized = true;
    }

    [Serializable]
    public class GameMetaData
    {
        public String gameDataKey = String.Empty;
        public String gameDataDefault = String.Empty;
        private String gameDataValue = String.Empty;

        public Boolean isUIData = false;

        /// <summary>
        /// Every Set overload stores the value as a string and saves at once, flushing PlayerPrefs
        /// on each call.
        /// </summary>
        public void Set(int value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(float value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(Boolean value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(String value)
        {
            this.gameDataValue = value;
            this.Save();
        }

        public override String ToString()
        {
            return this.gameDataValue;
        }

        /// <summary>
        /// A value that fails to parse yields 0, and ToFloat and ToBool likewise give 0f and false.
        /// </summary>
        public int ToInt()
        {
            int retVal = 0;
            Int32.TryParse(this.gameDataValue, out retVal);
            return retVal;
        }

        public float ToFloat()
        {
            float retVal = 0f;
            float.TryParse(this.gameDataValue, out retVal);
            return retVal;
        }

        public Boolean ToBool()
        {
            Boolean retVal = false;
            Boolean.TryParse(this.gameDataValue, out retVal);
            return retVal;
        }

        /// <summary>
        /// A key absent from PlayerPrefs takes gameDataDefault.
        /// </summary>
        public void Load()
        {
            this.gameDataValue = PlayerPrefs.GetString(this.gameDataKey, this.gameDataDefault);
            if (this.isUIData)
            {
                UIDataManager.Instance.ChangeValue(this.gameDataKey, this.gameDataValue);
            }
        }

        public void Save()
        {
            if (this.isUIData)
            {
                UIDataManager.Instance.ChangeValue(this.gameDataKey, this.gameDataValue);
            }

            PlayerPrefs.SetString(this.gameDataKey, this.gameDataValue);
            PlayerPrefs.Save();
        }
    }
}

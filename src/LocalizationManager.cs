/*
 * Loads key/value strings for one language from an XML resource and serves them by key through
 * static methods. Localize.Init reads the file into a fresh LocalizationPool, where the name of
 * each child element under the root becomes a key and its text becomes the value. GetString and
 * GetKeys return null with a warning until Init has finished. SampleLocalization shows the call
 * order: set LanguageCode, call Initialize, then call GetLocalization.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

public class SampleLocalization : MonoBehaviour {

	public string LocalizeThis {
		get; set;
	}

	public string LanguageCode {
		get; set;
	}

	void Awake() {
		LanguageCode = "en-US";
	}

	public void Initialize() {
		Localize.Init(LanguageCode);
	}

	public string GetLocalization() {
		return Localize.GetString(LocalizeThis);
	}
}

public class Localize:MonoBehaviour {
	
	const string defaultLanguageCode = "en-US";
	const string defaultResourcesFolder = "LocalizationResources";

	public class LocalizationPool {
		Dictionary<string, string> locPool;
		
		public LocalizationPool() {
			locPool = new Dictionary<string, string>();
		}
		
		/// <summary>
		/// When a key appears more than once, the first value read is kept and later ones are
		/// ignored.
		/// </summary>
		public void AddDefinition(string key, string localizedValue) { 
			if (HasDefinition(key)) {
				return;
			}

			locPool.Add(key, localizedValue);
		}

		public string GetDefinition(string key) {
			if (!HasDefinition(key)) {
				// A missing key comes back unchanged, so untranslated text shows its key instead
				// of null.
				return key;
			}

			return locPool[key];
		}

		public string[] GetKeys() {
			return locPool.Keys.ToArray();
		}

		/// <summary>
		/// Enumerating this yields the dictionary's KeyValuePair&lt;string, string&gt; entries.
		/// </summary>
		public IEnumerable GetEnumerator() {
			return locPool;
		}

		public bool HasDefinition(string key) {
			return locPool.ContainsKey(key);
		}
	}

	static bool hasInitialized = false;
	static LocalizationPool pool;

	public static bool Initialized {
		get { return hasInitialized; }
	}

	public static void Init(string languageCode=defaultLanguageCode) {
		pool = new LocalizationPool();

		// The path is the resources folder plus the language code; for example, en-US gives
		// LocalizationResources/en-US.xml.
		string fileData = FileManager.LoadAppFile(defaultResourcesFolder + "/" + languageCode + ".xml");
		MemoryStream fileStream = new MemoryStream(XML.StringToUTF8ByteArray(fileData));

		Debug.Log ("Localize.Init | Reading memory stream");
		using (XmlReader reader = XmlReader.Create(fileStream)) {
			// The root element must be named LocalizationResources, or ReadStartElement throws.
			reader.ReadStartElement(defaultResourcesFolder);
			
			while (!reader.EOF) {
				if (reader.NodeType == XmlNodeType.Element) {
					string key = reader.Name;
					// ReadElementContentAsString also moves the reader past the element, so this
					// branch needs no Read call.
					string value = reader.ReadElementContentAsString();

					Debug.Log ("Localize.Init | adding key: " + key +", with value: " + value);
					pool.AddDefinition(key, value);
				} else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == defaultResourcesFolder) {
					Debug.Log ("Localize.Init | End element detected. Reading end element.");
					reader.ReadEndElement();
				} else {
					// Whitespace and other nodes are skipped one at a time.
					reader.Read();
				}
			}
		reader.Close();
		}

		Debug.Log ("Localize.Init | Finished reading");
		hasInitialized = true;
	}

	public static string GetString(string key) {
		if (!hasInitialized) {
			Debug.LogWarning("Localize | Localization system not yet initialized. Invoke Localize.Inst.Initialize");
			return null;
		}
		
		return pool.GetDefinition(key);
	}

	public static string[] GetKeys() {
		if (!hasInitialized) {
			Debug.LogWarning("Localize | Localization system not yet initialized. Invoke Localize.Inst.Initialize");
			return null;
		}

		return pool.GetKeys();
	}
}

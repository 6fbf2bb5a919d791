/*
 * Lazily created single instance that forwards each ID request to the producer chosen in its
 * constructor, which here is the Google Play producer.
 */
using UnityEngine;

public class UniqueIdentifiers {

	static UniqueIdentifiers instance;
	public static UniqueIdentifiers Inst {
		get {
			if (instance == null) {
				instance = new UniqueIdentifiers();
			}
			return instance;
		}
	}

	IUniqueIDProducer idProducer;
	public UniqueIdentifiers() {
		idProducer = new GooglePlayUniqueIDProducer();
	}

	public string GetDeviceID() {
		return idProducer.GetDeviceID();
	}

    public string GetAdvertisingID() {
        return idProducer.GetAdvertisingID();
    }

    public string GetPlatformID() {
        return idProducer.GetPlatformID();
    }
}

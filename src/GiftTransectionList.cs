/*
 * Records gift additions and gift uses as two lists, which are serialized to JSON and merged as
 * user data. GenerateDefaultData creates both lists. It must run first, or deserialization must
 * fill them, because IsEmpty, MergeWith and the Create methods all dereference them.
 */
using System.Collections.Generic;
using JsonFx.Json;
using System.Xml.Serialization;

public class GiftTransactionList : IJsonSerializable, IUserData {
    public List<GiftTransaction> addGifts;
    public List<GiftTransaction> useGifts;

    public bool IsEmpty {
        get {
            return addGifts.Count == 0 && useGifts.Count == 0;
        }
    }
    public string ToJson() {
        var result = JsonWriter.Serialize (this);
        return result;
    }

    public void GenerateDefaultData() {
        addGifts = new List<GiftTransaction> ();
        useGifts = new List<GiftTransaction> ();
    }
    /// <summary>
    /// Appends the old entries after the current ones with no deduplication, so merging the same
    /// list twice records its transactions twice.
    /// </summary>
    public void MergeWith(GiftTransactionList oldGiftTransection) {
        addGifts.AddRange (oldGiftTransection.addGifts);
        useGifts.AddRange (oldGiftTransection.useGifts);
    }
    public void CreateAddGift(string giftType, int? levelId = null) {
        var data = new GiftTransaction { giftType = giftType, levelNumber = levelId };
        addGifts.Add (data);
    }
    public void CreateUseGift(string giftType, int? levelId = null) {
        var data = new GiftTransaction { giftType = giftType, levelNumber = levelId };
        useGifts.Add (data);
    }
}
/// <summary>
/// levelNumber stays null for gifts created without a level.
/// </summary>
public class GiftTransaction {
    [XmlAttribute]
    public int? levelNumber; 

    [XmlAttribute]
    public string giftType;
    
}

/*
 * Holds reward definitions read by XmlSerializer, where each element's name picks its subtype, and
 * exposes them as one list of the base type.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class RewardDetailList{
    /// <summary>
    /// Each element name maps to a class, so a mixed list deserializes base, all-level and reuse
    /// details into their own subtypes.
    /// </summary>
    [XmlElement(ElementName="BaseRewardDetail", Type= typeof(BaseRewardDetail))]
    [XmlElement(ElementName="AllLevelRewardDetail", Type= typeof(AllLevelRewardDetail))]
    [XmlElement(ElementName="ReuseRewardDetail", Type= typeof(ReuseRewardDetail))]
    public List<BaseRewardDetail> contentList;

	[XmlIgnore]
	public object[] Contents;

    public RewardDetailList () {}

    /// <summary>
    /// Lazily fills contentList from Contents when it is null; once set, later changes to Contents
    /// are not seen.
    /// </summary>
    [XmlIgnore()]
    public List<BaseRewardDetail> ContentList
    {
        get
        {
            if (contentList == null) {
                contentList = convertToList(Contents);
            }

            return contentList;
        }
    }

    private List<BaseRewardDetail> convertToList(object[] objs) {
        List<BaseRewardDetail> list = new List<BaseRewardDetail>();
        if (objs == null) return list;
        foreach(object obj in objs) {
            // Entries that are not BaseRewardDetail become null items instead of being skipped.
            list.Add(obj as BaseRewardDetail);
        }

        return list;
    }
}

public class BaseRewardDetail {
    [XmlAttribute("RewardId")]
    public string RewardId;

    [XmlAttribute("GoldAmount")]
    public int GoldAmount;

    public BaseRewardDetail() { }
}

public class AllLevelRewardDetail : BaseRewardDetail {
    [XmlAttribute("IsGateNode")]
    public bool IsGateNode;

    public AllLevelRewardDetail() { }
}

public class ReuseRewardDetail : BaseRewardDetail {
    [XmlAttribute("CoolDownInHours")]
    public double CoolDownInHours;

    public ReuseRewardDetail() { }
}

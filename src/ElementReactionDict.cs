/*
 * Builds a lookup of reaction prototypes keyed by the pair of attached and attaching element
 * types, read from the JSON text resource Configs/ReactionMap. Three lists hold the two keys and
 * the reaction at the same index. Get scans them in order and returns the first match, or null.
 * CreateDefaultReactionMap skips entries whose Reaction is "None", parses both element names into
 * ElementType, and creates the reaction by reflection from the class named by Reaction plus
 * "Reaction".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//反应表，查找元素反应
public class ReactionMap
{
    public ReactionMap()
    {
        attachedTypeList = new List<ElementType>();
        attachingTypeList = new List<ElementType>();
        reactionList = new List<Reaction>();
    }

    /// <summary>
    /// All three lists grow together, so index i refers to one entry. A duplicate pair is stored,
    /// but Get only ever returns the earliest one.
    /// </summary>
    public void Add(ElementType attached, ElementType attaching, Reaction reaction)
    {
        attachedTypeList.Add(attached);
        attachingTypeList.Add(attaching);
        reactionList.Add(reaction);
    }

    /// <summary>
    /// A linear search that returns null when the pair has no entry, which means no reaction.
    /// </summary>
    public Reaction Get(ElementType attached, ElementType attaching)
    {
        for (int i = 0; i < attachedTypeList.Count; i++)
        {
            if (attachedTypeList[i] == attached && attachingTypeList[i] == attaching)
            {
                return reactionList[i];
            }
        }

        return null;
    }

    //从ReactionMap.json建表
    public static ReactionMap CreateDefaultReactionMap()
    {
        Debug.Log("CreateDefaultReactionMap");
        ReactionMap map = new ReactionMap();

        //根据配置文件来初始化反应表
        string json = Resources.Load<TextAsset>("Configs/ReactionMap").text;
        // JsonUtility fills the root's ReactionConfig array from the JSON field of the same name.
        ReactionConfigRoot reactionMap = JsonUtility.FromJson<ReactionConfigRoot>(json);
        Debug.Log(reactionMap);
        foreach (ReactionConfig konfig in reactionMap.ReactionConfig)
        {
            if (konfig.Reaction != "None")
            {
                // 将字符串转换为 ElementType 枚举类型的值
                ElementType attached = (ElementType)Enum.Parse(typeof(ElementType), konfig.Attached);
                // Enum.Parse throws if the text is not an ElementType member name.
                ElementType attaching = (ElementType)Enum.Parse(typeof(ElementType), konfig.Attaching);
                // For example, "Swirl" resolves the type SwirlReaction. An unresolved name makes
                // Type.GetType return null, and CreateInstance then throws.
                var reaction = Activator.CreateInstance(Type.GetType(konfig.Reaction + "Reaction")) as Reaction;
                map.Add(attached, attaching, reaction);
            }
        }

        return map;
    }

    private List<ElementType> attachedTypeList;
    private List<ElementType> attachingTypeList;
    private List<Reaction> reactionList;
}

// 反应配置类，用于将单个配置数据存为类
[Serializable]
class ReactionConfig
{
    public string Attached;
    public string Attaching;
    public string Reaction;
}

// 反应表类，包含了反应配置类的列表
[Serializable]
class ReactionConfigRoot
{
    public ReactionConfig[] ReactionConfig;
}

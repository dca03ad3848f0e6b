/*
 * Base class for elemental reactions. A static ReactionMap, built when the class is first used,
 * holds one prototype per element pair. TryCreateReaction hands out a shallow copy, and Setup
 * fills in the copy's pair and amounts. Subclasses override Execute to update the character's
 * attachment and return the incoming amount left over.
 */
using UnityEngine;

//反应基类
public class Reaction
{
    protected ElementType attachedType;
    protected ElementType attachingType;
    protected float attachedAmount;
    protected float attachingAmount;
    
    /// <summary>
    /// If building the map throws, the error surfaces as a TypeInitializationException on first use
    /// of Reaction.
    /// </summary>
    public static ReactionMap ReactionMap = ReactionMap.CreateDefaultReactionMap();
    
    public static Reaction TryCreateReaction(ElementType attached, ElementType attaching)
    {
        Reaction baseReaction = ReactionMap.Get(attached, attaching);
        // The copy keeps Setup calls from changing the shared prototype.
        return baseReaction?.MemberwiseClone() as Reaction;
    }

    public ElementType AttachingType
    {
        get { return attachingType; }
        set { attachingType = value; }
    }

    /// <summary>
    /// Execute reads these fields, so Setup must run first.
    /// </summary>
    public void Setup(ElementType attachedType, float attachedAmount, ElementType attachingType, float attachingAmount)
    {
        this.attachedType = attachedType;
        this.attachingType = attachingType;
        this.attachedAmount = attachedAmount;
        this.attachingAmount = attachingAmount;
    }

    public virtual float Execute(Character character)
    {
        return 0.0f;
    }

    //实现反应时，计算残余元素量
    public static (float, float) CalRemain(float attached, float attaching, float multiplier)
    {
        float attachedRemain = 0.0f;
        float attachingRemain = 0.0f;
        // The multiplier is how much attached element one unit of incoming element removes. For
        // example, attached 1, incoming 1 and multiplier 2 give a compare value of 2, which leaves
        // 0 attached and 1 - 0.5 = 0.5 incoming.
        float compare = multiplier * attaching;
        if (attached <= compare)
        {
            attachedRemain = 0.0f;
            attachingRemain = attaching - (attached / multiplier);
        }
        else if (attached > compare)
        {
            attachingRemain = 0.0f;
            attachedRemain = attached - (attaching * multiplier);
        }

        return (attachedRemain, attachingRemain);
    }
}

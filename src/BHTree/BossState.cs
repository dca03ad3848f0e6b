namespace BHTree
{
    /// <summary>
    /// Boss phases; the level directors store the phase number 1 to 3 on the blackboard.
    /// </summary>
    public enum BossState
    {
        OneStar = 1,
        TwoStar = 2,
        FourStar = 3
    }
}

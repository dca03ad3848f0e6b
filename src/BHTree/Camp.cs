namespace BHTree
{
    public static class Camp
    {
        public const int Player = 0;
        public const int Enemy = 1;
    }
}

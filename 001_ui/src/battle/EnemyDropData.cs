namespace battle
{
    public struct EnemyDropData
    {
        /// <summary>
        /// A reward type with its amount and the ID of that type.
        /// </summary>
        public REWARD_TYPE type;
        public int num;
        public int reward_typeid;
    }
}

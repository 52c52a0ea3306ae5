namespace battle
{
    /// <summary>
    /// Battle Hand data.
    /// </summary>
    public struct HandData
    {
        /// <summary>
        /// Hand card0.
        /// </summary>
        public BATTLE5_CARD_TYPE hand_card0;
        /// <summary>
        /// Hand card1.
        /// </summary>
        public BATTLE5_CARD_TYPE hand_card1;
        /// <summary>
        /// Hand card2.
        /// </summary>
        public BATTLE5_CARD_TYPE hand_card2;
        /// <summary>
        /// Hand card3.
        /// </summary>
        public BATTLE5_CARD_TYPE hand_card3;
        /// <summary>
        /// Hand card4.
        /// </summary>
        public BATTLE5_CARD_TYPE hand_card4;
    }
}

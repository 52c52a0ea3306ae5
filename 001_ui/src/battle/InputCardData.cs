/*
 * Five BATTLE5_CARD_TYPE fields, card0 to card4, kept as separate fields rather than an array.
 */
namespace battle
{
    public struct InputCardData
    {
        public BATTLE5_CARD_TYPE card0;

        public BATTLE5_CARD_TYPE card1;

        public BATTLE5_CARD_TYPE card2;

        public BATTLE5_CARD_TYPE card3;

        public BATTLE5_CARD_TYPE card4;
    }
}

/*
 * Five card-type fields and five target fields numbered 0 to 4, plus one sphr slot with its own
 * target.
 */
namespace battle
{
    public struct CardPlayData
    {
        public BATTLE5_CARD_TYPE card_type0;

        public BATTLE5_CARD_TYPE card_type1;

        public BATTLE5_CARD_TYPE card_type2;

        public BATTLE5_CARD_TYPE card_type3;

        public BATTLE5_CARD_TYPE card_type4;

        /// <summary>
        /// The count of five is fixed by these separate fields, so adding a slot requires new
        /// fields because there is no array.
        /// </summary>
        public BATTLE5_MEMBER_TYPE target0;
        public BATTLE5_MEMBER_TYPE target1;
        public BATTLE5_MEMBER_TYPE target2;
        public BATTLE5_MEMBER_TYPE target3;
        public BATTLE5_MEMBER_TYPE target4;

        public BATTLE5_SPHR_SLOT sphr0;
        public BATTLE5_MEMBER_TYPE sphr_target0;
    }
}

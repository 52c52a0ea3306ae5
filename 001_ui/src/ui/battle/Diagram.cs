/*
 * A singleton panel that plays its In or Out clip on request.
 */
using UnityEngine;

namespace ui.battle
{
    public class Diagram : TMonoBehaviourSingleton<Diagram>
    {
        private static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
        private static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";

        public void inout(bool is_in)
        {
            if (is_in)
            {
                // A request for a clip that is already playing is ignored. Otherwise the other
                // clip is stopped and the requested one restarts from its first frame.
                if (GetComponent<Animation>().IsPlaying(IN_ANIM_NAME) == false)
                {
                    GetComponent<Animation>().Stop();
                    GetComponent<Animation>().Play(IN_ANIM_NAME);
                }
            }
            else
            {
                if (GetComponent<Animation>().IsPlaying(OUT_ANIM_NAME) == false)
                {
                    GetComponent<Animation>().Stop();
                    GetComponent<Animation>().Play(OUT_ANIM_NAME);
                }
            }
        }
    }
}

/*
 * Base result-screen controller with overridable initialization and back-notification hooks.
 */
using UnityEngine;
using proto;

namespace fusion
{
    public class FusionResultUIController : INSMonoBehaviour
    {
        public virtual bool Initialize()
        {
            return true;
        }

        public virtual void notifyBack()
        {
        }
    }
}

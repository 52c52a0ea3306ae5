/*
 * Shows a character model icon chosen by icon id, character type and pose. setImage stores the
 * three values and starts a load through IconImage, skipping the call when all three are
 * unchanged. A positive icon id loads an avatar icon at size 80, topic 70; otherwise the character
 * icon for the type loads at size 80, topic 30. ARTHUR_TYPE.NULL only hides the image.
 */
using UnityEngine;

namespace ui.common
{
    public class ModelChangeImage : IconAsyncImage
    {
        protected ARTHUR_TYPE m_arthur_type;
        /// <summary>
        /// Both start at -1, so the first setImage call with a pose other than -1 is never skipped
        /// as unchanged.
        /// </summary>
        protected int m_pose = -1;
        protected int m_model = -1;

        public ModelChangeImage()
        {
        }

        public override bool initialize()
        {
            // Resets to the NULL type with no model, which hides the image. The base initialize is
            // not called, so release does not run.
            this.setImage(0, ARTHUR_TYPE.NULL, 0);
            return true;
        }
        public void setImage(int iconId, ARTHUR_TYPE type)
        {
            this.setImage(iconId, type, this.m_pose);
        }
        public void setImage(int iconId, ARTHUR_TYPE type, int pose)
        {
            if (this.m_pose == pose && this.m_model == iconId && this.m_arthur_type == type)
            {
                return;
            }
            FileLoader res = ServiceLocator<FileLoader>.instance;
            if (res != null)
            {
                // Pending FileLoader callbacks registered for this object are removed before the
                // new request is made.
                res.removeCallback(this);
            }
            this.m_pose = pose;
            this.m_model = iconId;
            this.m_arthur_type = type;
            this.m_img.enabled = true;
            // NULL hides the image without loading anything, so the previous texture stays
            // assigned but invisible.
            if (this.m_arthur_type == ARTHUR_TYPE.NULL)
            {
                this.m_img.enabled = false;
                return;
            }

            this.setImage();
        }

        protected override string getLoadIconPath()
        {
            // Model ids of 0 or below fall back to the character type.
            if (0 < this.m_model)
            {
                return TextureMgr.loadAvatarIconName(
                    80,
                    70,
                    this.m_model,
                    this.m_pose,
                    -1
                );
            }
            return TextureMgr.loadCharIconName(
                80,
                30,
                (int)this.m_arthur_type,
                this.m_pose,
                -1
            );
        }
    }
}

/*
 * Belt banner with an honor icon. Open sets the text and plays the attached animation, and IsOpen
 * reports whether that animation is still playing. Setting text shrinks the label's parent until
 * it fits, then moves the icon next to the text.
 */
using UnityEngine;

namespace ui.cmn
{
    public class HonorBeltWindow : CmnBeltWindow
    {
        [SerializeField] private UISprite honorIcon;
        /// <summary>
        /// Largest allowed printed width of the text after scaling, in the units GetLabelWidth
        /// returns.
        /// </summary>
        [SerializeField] private float textMaxWidht;

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="str">表示テキスト</param>
        public void Open(string str)
        {
            SetText(str);

            Animation _animation = GetComponent<Animation>();
            if (_animation != null)
            {
                _animation.Play();
            }
        }

        /// <summary>
        /// 開いているかどうか
        /// </summary>
        public bool IsOpen()
        {
            Animation _animation = GetComponent<Animation>();
            if (_animation != null)
            {
                return _animation.isPlaying;
            }
            return false;
        }

        /// <summary>
        /// テキスト設定
        /// </summary>
        /// <param name="str">テキスト</param>
        public override void SetText(string str)
        {
            base.SetText(str);

            AdjustPos();
        }

        /// <summary>
        /// 位置調整
        /// </summary>
        private void AdjustPos()
        {
            // Starts from full size each time, so a shorter text grows back after a longer one
            // shrank it.
            Vector3 _scale = new Vector3(1.0f, 1.0f, 1.0f);
            bodyText.transform.parent.transform.localScale = _scale;

            // テキストの幅が指定の長さになるまですこしスケールダウンさせる
            float label_width = GetLabelWidth();
            // Shrinks by 0.01 per step; a width of 300 against a limit of 240 needs scale 0.8,
            // about 20 steps.
            while (label_width > textMaxWidht)
            {
                _scale.x -= 0.01f;
                _scale.y -= 0.01f;
                bodyText.transform.parent.transform.localScale = _scale;

                label_width = GetLabelWidth();
            }

            // 文章長くなってもアイコンが動的に移動するようにする
            float iconPos_x = -(label_width / 2) - honorIcon.transform.localScale.x / 2 + bodyText.transform.localPosition.x * _scale.x - 5;
            // Puts the icon left of the text by half the text width plus half its own scale,
            // measured from the scaled text offset, with 5 units of gap.
            honorIcon.transform.localPosition = new Vector3(iconPos_x, honorIcon.transform.localPosition.y, honorIcon.transform.localPosition.z);
        }

        /// <summary>
        /// テキストの幅を取得
        /// </summary>
        /// <returns>テキストの幅</returns>
        private float GetLabelWidth()
        {
            // 親のスケールも加味しないといけないはずなのでここで計算する
            float scale_x = Mathf.Abs(bodyText.cachedTransform.localScale.x * bodyText.gameObject.transform.parent.transform.localScale.x);

            // スケールを加味したときのtextの横幅サイズを算出
            Vector2 _vec_size = bodyText.font.CalculatePrintedSize(bodyText.text, bodyText.depth, bodyText.fontStyle) * scale_x;

            // Printed size times the combined label and parent x scale, with the sign dropped.
            return _vec_size.x;
        }
    }
}

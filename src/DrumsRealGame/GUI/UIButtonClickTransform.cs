/*
 * Button that gives touch feedback. A press tints its SpriteRenderer (or, failing that, its Image)
 * with touchDownColor, scales it by touchDownScale and optionally tints its child text. Releasing,
 * on or off the button, restores the colour and scale captured in Awake. Setting Disable recolours
 * every child Image and Text, and makes all three touch handlers skip both the feedback and the
 * base click handling.
 */
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIButtonClickTransform : UIButtonClick
    {
        public float touchDownScale = 1f;
        public Color touchDownColor = Color.white;
        /// <summary>
        /// The default disabled tint is white at alpha 60 of 255, about 24% opacity.
        /// </summary>
        public Color disableColor = new Color32(255, 255, 255, 60);
        public bool isTextColorTransform;
        public Color touchDownTextColor = Color.white;

        private Color baseColor;
        private Color baseTextColor;
        private SpriteRenderer spriteRend;
        private Image img;
        private Vector3 baseScale, downScale;
        private Transform _transform;
        private RectTransform _rectTransform;
        private Text text;
        private bool isDisable;

        public bool Disable
        {
            get { return isDisable; }
            set
            {
                isDisable = value;
                UpdateState();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The base colour comes from the SpriteRenderer first, then the Image, else white.
            // Releases and re-enabling restore to this colour.
            spriteRend = GetComponent<SpriteRenderer>();
            img = GetComponent<Image>();
            if (spriteRend)
                baseColor = spriteRend.color;
            else if (img)
                baseColor = img.color;
            else
                baseColor = Color.white;
            _transform = GetComponent<Transform>();
            if (_transform)
            {
                baseScale = _transform.localScale;
                // The pressed scale is the base scale times touchDownScale with z forced to 1. For
                // example, base (2, 2, 1) at 0.9 gives (1.8, 1.8, 1); the default of 1 means no
                // size change.
                downScale = baseScale * touchDownScale;
                downScale.z = 1.0f;
            }
            else
            {
                _rectTransform = GetComponent<RectTransform>();
                baseScale = _rectTransform.localScale;
                downScale = baseScale * touchDownScale;
                downScale.z = 1.0f;
            }

            text = GetComponentInChildren<Text>();
            // Text colour is captured only if isTextColorTransform is already set here, and the
            // handlers restore it under the same condition.
            if (text && isTextColorTransform)
                baseTextColor = text.color;
        }


        protected override void TouchDown(ITouchHit2D touch)
        {
            // While disabled, the press is swallowed entirely, including the base class's
            // touch-down handling.
            if (!isDisable)
            {
                base.TouchDown(touch);
                if (spriteRend)
                {
                    spriteRend.color = touchDownColor;
                }
                else if (img)
                {
                    img.color = touchDownColor;
                }
                if (_transform)
                {
                    _transform.localScale = downScale;
                }
                else
                {
                    _rectTransform.localScale = downScale;
                }
                if (text && isTextColorTransform)
                    text.color = touchDownTextColor;
            }
        }

        protected override void TouchUp(ITouchHit2D touch)
        {
            // The restore is guarded by the same flag, so a button disabled mid-press keeps its
            // pressed scale after release.
            if (!isDisable)
            {
                base.TouchUp(touch);
                if (spriteRend)
                {
                    spriteRend.color = baseColor;
                }
                else if (img)
                {
                    img.color = baseColor;
                }
                if (_transform)
                {
                    _transform.localScale = baseScale;
                }
                else
                {
                    _rectTransform.localScale = baseScale;
                }
                if (text && isTextColorTransform)
                    text.color = baseTextColor;
            }
        }

        public override void OutOfButtonTouchUp()
        {
            // Same restore as TouchUp, for a touch that ends outside the button.
            if (!isDisable)
            {
                base.OutOfButtonTouchUp();
                if (spriteRend)
                {
                    spriteRend.color = baseColor;
                }
                else if (img)
                {
                    img.color = baseColor;
                }
                if (_transform)
                {
                    _transform.localScale = baseScale;
                }
                else
                {
                    _rectTransform.localScale = baseScale;
                }
                if (text && isTextColorTransform)
                    text.color = baseTextColor;
            }
        }

        /// <summary>
        /// Applies one colour to every Image and Text on this object and its children: disableColor
        /// when disabled, otherwise the captured baseColor. Texts therefore also take baseColor
        /// rather than their own earlier colour. SpriteRenderers are not recoloured here.
        /// </summary>
        private void UpdateState()
        {
            Color newCol;
            if (isDisable)
            {
                newCol = disableColor;
            }
            else
            {
                newCol = baseColor;
            }

            var colors = GetComponentsInChildren<Image>();
            foreach (var item in colors)
            {
                item.color = newCol;
            }
            var texts = GetComponentsInChildren<Text>();
            foreach (var item in texts)
            {
                item.color = newCol;
            }

        }
    }
}

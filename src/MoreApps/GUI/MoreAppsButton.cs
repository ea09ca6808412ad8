/*
 * A sprite-based touch button that shrinks while pressed and eases back to its start scale when
 * released or when a pan begins. Its public events hold no handlers of their own: each add or
 * remove goes straight to the TouchScript gesture found on the same GameObject, so the sender a
 * handler receives is that gesture. Awake records the original colour and start scale and links
 * release to pan. OnEnable and OnDisable attach and detach the scale handlers as a pair. Every
 * size change runs through the scaleButton coroutine, which animates from the current scale.
 */
using System;
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.MoreApps.GUI
{
    [RequireComponent(typeof(PanGesture))]
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(BoxCollider2D))]
    [RequireComponent(typeof(SpriteRenderer))]

    public class MoreAppsButton : MonoBehaviour
    {
        /// <summary>
        /// Init forces this to true, so a value set in the Inspector is overwritten in Awake; when
        /// false, scaleButton does nothing.
        /// </summary>
        public bool IsScalable;
        public Sprite DefaultImage;
        protected Color originalColor;
        Vector3 startScale;
        /// <summary>
        /// Multiplier applied to startScale on press, so a start scale of (1.5, 1.5) shrinks to
        /// (1.2, 1.2).
        /// </summary>
        protected Vector2 scale = new Vector2(0.8f, 0.8f);

        public virtual event EventHandler<EventArgs> RealaseEvent
        {
            add { releaseGesture.Released += value; }
            remove { releaseGesture.Released -= value; }
        }

        public virtual event EventHandler<EventArgs> PressEvent
        {
            add { pressGesture.Pressed += value; }
            remove { pressGesture.Pressed -= value; }
        }

        public virtual event EventHandler<EventArgs> PanStartedEvent
        {
            add { panGesture.PanStarted += value; }
            remove { panGesture.PanStarted -= value; }
        }

        public virtual event EventHandler<EventArgs> PannedEvent
        {
            add { panGesture.Panned += value; }
            remove { panGesture.Panned -= value; }
        }
        public virtual event EventHandler<EventArgs> PanCompletedEvent
        {
            add { panGesture.PanCompleted += value; }
            remove { panGesture.PanCompleted -= value; }
        }

        public Color OriginalColor
        {
            get
            {
                return originalColor;
            }
        }

        /// <summary>
        /// The setter stores the sprite and shows it on the renderer right away.
        /// </summary>
        public Sprite Image
        {
            get
            {
                return DefaultImage;
            }
            set
            {
                DefaultImage = value;
                SpriteRend.sprite = DefaultImage;
            }
        }

        /// <summary>
        /// GetComponent is called on every access; a renderer is added only when none is found.
        /// </summary>
        protected SpriteRenderer SpriteRend
        {
            get
            {
                SpriteRenderer image = GetComponent<SpriteRenderer>();
                if (ReferenceEquals(image, null))
                {
                    image = gameObject.AddComponent<SpriteRenderer>();
                }

                return image;
            }
        }

        protected ReleaseGesture releaseGesture
        {
            get { return GetComponent<ReleaseGesture>(); }
        }

        protected PressGesture pressGesture
        {
            get { return GetComponent<PressGesture>(); }
        }

        protected PanGesture panGesture
        {
            get { return GetComponent<PanGesture>(); }
        }

        /// <summary>
        /// Write-only; it changes no visuals until ResetScale runs or the next press or release
        /// animation targets it.
        /// </summary>
        public Vector3 StartScale
        {
            set
            {
                startScale = value;
            }
        }

        public void ResetScale()
        {
            // Z is always set to 1, whatever the stored z.
            transform.localScale = new Vector3(startScale.x, startScale.y, 1);
        }

        protected void Awake()
        {
            Init();
        }

        /// <summary>
        /// Handlers are attached only while enabled, so a disabled button does not animate;
        /// OnDisable must remove the same three.
        /// </summary>
        protected virtual void OnEnable()
        {
            PressEvent += scaleDownButton;
            RealaseEvent += scaleUpButton;
            PanStartedEvent += panStart;
        }

        protected virtual void OnDisable()
        {
            PressEvent -= scaleDownButton;
            RealaseEvent -= scaleUpButton;
            PanStartedEvent -= panStart;
        }

        private void Init()
        {
            IsScalable = true;
            originalColor = SpriteRend.color;
            startScale = transform.localScale;

            if (ReferenceEquals(GetComponent<PanGesture>(), null))
                gameObject.AddComponent<PanGesture>();

            if ((ReferenceEquals(GetComponent<BoxCollider2D>(), null)) && ReferenceEquals(GetComponent<CircleCollider2D>(), null))
            {
                Debug.LogWarning("Ups! GUIButton " + gameObject.name + " collider 2D is missing");
            }

            if (!ReferenceEquals(Image, null))
            {
                SpriteRend.sprite = Image;
            }

            // With the pan set as the gesture that must fail, a drag that starts on the button
            // does not also count as a release.
            releaseGesture.RequireGestureToFail = panGesture;
        }

        private void scaleDownButton(object sender, EventArgs e)
        {
            // Target is the start scale times scale; the shrink takes 0.1 seconds.
            StartCoroutine(scaleButton(new Vector2(scale.x * startScale.x, scale.y * startScale.y), 0.1f));
        }

        private void scaleUpButton(object sender, EventArgs e)
        {
            // Unity cannot start a coroutine on an inactive object, and release can arrive after
            // the button has been hidden.
            if (isActiveAndEnabled)
            {
                StartCoroutine(scaleButton(startScale, 0.1f));
            }
        }

        private void panStart(object sender, EventArgs e)
        {
            if (isActiveAndEnabled)
            {
                StartCoroutine(scaleButton(startScale, 0.1f));
            }
        }

        /// <summary>
        /// Starts from the current scale rather than the stored start scale, so a release during
        /// the shrink eases back from wherever the button is. The local startScale hides the field.
        /// Each frame lerps by elapsed/time, and the loop then snaps to the exact target with z =
        /// 1.
        /// </summary>
        IEnumerator scaleButton(Vector2 newScale, float time)
        {
            if (IsScalable)
            {
                float elapsedTime = 0;
                Vector2 startScale = this.gameObject.transform.localScale;
                while (elapsedTime < time)
                {
                    this.gameObject.transform.localScale = Vector2.Lerp(startScale, newScale, (elapsedTime / time));
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                if (!(elapsedTime < time))
                {
                    this.gameObject.transform.localScale = new Vector3(newScale.x, newScale.y, 1);
                }
                yield return 0;
            }
        }
    }
}

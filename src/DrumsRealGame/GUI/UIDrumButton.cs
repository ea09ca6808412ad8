/*
 * Touchable drum pad that judges hits against a queue of incoming notes and plays its drum sound
 * through the native player. Notes arrive through AddNoteToQueue. On each press, PressButton asks
 * the HitController whether the oldest note is close enough to the target; on a hit it removes
 * that note at once and records the early removal in earlierDequeueCounter. DequeueNote runs as
 * notes reach their scheduled time and uses that counter to skip notes already removed, so the
 * queue stays aligned with the notes still pending. Init loads the sound and sets the id used for
 * the frame animation.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using System.Collections.Generic;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using static Torvotor.TorvotorGUI.GUIModel;
using Torvotor.Utils;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIDrumButton : UIButtonClick
    {

        [HideInInspector]
        public HitController hitController;
        [HideInInspector]
        public bool AutoPlayer;
        [HideInInspector]
        public int soundID;

        protected int id;

        protected DrumsGUIManager drumGui;
        /// <summary>
        /// Notes waiting to be hit on this drum, oldest first.
        /// </summary>
        private Queue<NoteObject> noteQueue;
        /// <summary>
        /// Number of notes removed by a hit before their scheduled DequeueNote call; each such call
        /// uses up one count instead of removing a note.
        /// </summary>
        private int earlierDequeueCounter;
        private NoteObject tmpNote;
        private AudioSourcePool audioSourcePool;
        private MidiPlayer midiPlayer;
        private Vector3 newPos;
        private float clickDistance;
        private Transform targetObject, targetBluePart;
        protected Animation _animation;
        protected List<AnimationState> animationList;
        private SpriteRenderer sprite;
        protected bool vibrateOn;
        private NativePlayer nativePlayer;

        public AudioClip clip;
        AudioSource audioSource;

        #region New

        public Transform TargetObject
        {
            get
            {
                if (targetObject == null)
                {
                    targetObject = transform.Find("TargetObject").transform;
                }
                return targetObject;
            }
        }

        protected virtual SpriteRenderer Sprite
        {
            get
            {
                if (sprite == null)
                {
                    sprite = GetComponentInChildren<SpriteRenderer>();
                }
                return sprite;
            }
        }

        public bool VibrateOn
        {
            get
            {
                return vibrateOn;
            }
            set
            {
                vibrateOn = value;
            }
        }

        /// <summary>
        /// Fetched from GameManager on first use, so Init can load sounds through it.
        /// </summary>
        protected NativePlayer NativePlayer
        {
            get
            {
                if (nativePlayer == null)
                {
                    nativePlayer = GameManager.Instance.NativePlayer;
                }
                return nativePlayer;
            }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            targetObject = transform.Find("TargetObject").transform;
            targetBluePart = targetObject.transform.Find("TargetBlue");
            _animation = transform.Find("Sprite").GetComponent<Animation>();
            animationList = new List<AnimationState>();
            // Collects every clip state on the Sprite child's Animation so GetClip can pick one at
            // random.
            foreach (AnimationState state in _animation)
            {
                animationList.Add(state);
            }


            // A release is recognised only after the pan gesture fails, so a drag across the pad
            // does not count as a release.
            releaseGesture.RequireGestureToFail = panGesture;

            drumGui = GetComponentInParent<DrumsGUIManager>();

            VibrateOn = GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Vibrations);

            hitController = GetComponentInChildren<HitController>();
            // The hit text keeps the pad's own x and z but sits at the fixed height
            // HIT_TEXT_POSITION.
            newPos = transform.position;
            newPos.y = Constants.GameModel.HIT_TEXT_POSITION;
            hitController.transform.position = newPos;

            noteQueue = new Queue<NoteObject>();

            audioSourcePool = GameManager.Instance.audioSourcePool;
            midiPlayer = GameManager.Instance.MidiPlayer;
        }

        public void Init(string soundName, int id)
        {
            Debug.Log("Init drum with sound: " + soundName);
            // The sound ID returned by the native player is stored, and every later PlaySound call
            // uses it.
            soundID = NativePlayer.LoadSound(soundName);
            this.id = id;
            buttonClickAction = GuiActions.Drum;
        }

        public void DeactivTarget()
        {
            TargetObject.gameObject.SetActive(false);
        }

        public void DeactiveButton()
        {
            // Disabling the collider stops the pad from taking touches.
            Collider.enabled = false;
            ChangeSpritesColor(Color.gray);
            DeactivTarget();
        }

        public void SetAsAutoplayer(bool autoplayer)
        {
            // An autoplayed drum takes no touches and is dimmed to 40% gray; handing it back
            // restores the collider and white.
            Collider.enabled = !autoplayer;
            if (!autoplayer)
            {
                Sprite.color = Color.white;
            }
            else
            {
                Sprite.color = new Color(0.4f, 0.4f, 0.4f, 1f);
            }
        }

        public virtual void PressButton()
        {
            // In Demo mode a press does nothing at all.
            if (GameController.Instance.GameMode != GameController.GameModes.Demo)
            {
                if (noteQueue.Count > 0)
                {
                    tmpNote = noteQueue.Peek();

                    // Only the oldest queued note is judged; Hit receives the target's height, the
                    // note's height and the note's PointsRecorded.
                    if (hitController.Hit(
                        TargetObject.transform.position.y,
                        tmpNote.transform.position.y,
                        tmpNote.PointsRecorded))
                    {
                        tmpNote.AfterClick();
                        SetActiveColor();
                        // A hit removes the note at once and counts it, so the note's later
                        // scheduled DequeueNote skips the removal.
                        noteQueue.Dequeue();
                        earlierDequeueCounter += 1;

                        // A wave hit on a note not yet at its scheduled time unmutes the note's
                        // own audio source instead of playing the drum sound; every other hit
                        // plays the drum sound.
                        if (hitController.WaveHit && !tmpNote.isReachSheduled)
                        {
                            tmpNote.source.mute = false;
                        }
                        else
                        {
                            PlaySound();
                        }
                    }
                    else
                    {
                        PlaySound();
                    }
                }
                else
                {
                    // With no note pending the sound still plays; only casual play counts this as
                    // a miss and plays the boo sound.
                    PlaySound();
                    if (GameController.Instance.GameMode == GameController.GameModes.CasualPlay)
                    {
                        hitController.MissHit();
                        PlayBooSound();
                    }
                }

                // The animation, frame flash and vibration follow every non-demo press, whether it
                // hits or misses.
                ButtonPressBehavior();
            }
        }

        public void ReleaseButton()
        {

        }

        protected override void TouchDown(TouchScript.Hit.ITouchHit2D touch)
        {
            base.TouchDown(touch);
            PressButton();
        }

        protected override void TouchUp(TouchScript.Hit.ITouchHit2D touch)
        {
            base.TouchUp(touch);
            ReleaseButton();
        }

        public virtual void ButtonPressBehavior()
        {
            if (_animation.isPlaying)
            {
                _animation.Stop();
            }
            _animation.Play(GetClip());
            drumGui.FrameAnimation(id);
            if (VibrateOn)
            {
                Handheld.Vibrate();
            }
        }

        protected string GetClip()
        {
            // Integer Random.Range excludes the maximum, so every clip in animationList can be
            // chosen.
            int rnd = Random.Range(0, animationList.Count);
            return animationList[rnd].name;
        }

        private void SetActiveColor()
        {
            // Hiding the blue part of the target marks a successful hit until ResetColor shows it
            // again.
            targetBluePart.gameObject.SetActive(false);
        }

        public void ResetColor()
        {
            targetBluePart.gameObject.SetActive(true);
        }

        protected void ChangeSpritesColor(Color targetColor)
        {
            var children = GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in children)
            {
                item.color = targetColor;
            }
        }

        public void AddNoteToQueue(NoteObject note)
        {
            noteQueue.Enqueue(note);
        }

        //Called when NoteObject is reach SheduleDelayTime
        public void DequeueNote()
        {
            // Example: with notes A and B queued, hitting A early leaves only B in the queue and a
            // count of 1. A's scheduled call then only lowers the count to 0, and B's call removes
            // B.
            if (earlierDequeueCounter > 0)
            {
                earlierDequeueCounter -= 1;
            }
            else
            {
                noteQueue.Dequeue();
            }
        }

        public void ClearNoteQueue()
        {
            // The counter is cleared with the queue so old counts do not skip removals of new
            // notes.
            earlierDequeueCounter = 0;
            noteQueue.Clear();
        }

        private void PlaySound()
        {
            NativePlayer.PlayDrumSound(soundID);
        }

        private void PlayBooSound()
        {
            GameController.Instance.PlayBooSound();
        }

    }
}

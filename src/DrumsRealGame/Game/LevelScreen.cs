/*
 * Runs the level-select carousel. A container of five level pages slides horizontally, and stage
 * buttons on the pages choose the level and stage to play. Clicks arrive through the static
 * UIBaseButton.ButtonClicked event, which is subscribed only while this object is enabled.
 * Choosing a stage writes GameController's level and stage and raises OnSelect. The starting page
 * is the last unlocked level in the main menu, or the current level elsewhere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Torvotor.TorvotorGUI;
using System;
using System.Collections;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using System.Collections.Generic;

namespace Torvotor.DrumsRealGame.Game
{
    public class LevelScreen : MonoBehaviour
    {
        private bool isStartLoadNextLevel;
        private ScreenFader screenFader;

        public delegate void LevelScreenAction();
        public static event LevelScreenAction OnSelect;
        public static event LevelScreenAction OnBack;

        Transform levelsContainer;
        UIButtonClickTransform btnPrev;
        UIButtonClickTransform btnNext;

        /// <summary>
        /// Zero-based page index, kept between 0 and 4 by UpdateContainerPosition.
        /// </summary>
        int currentIndex = 0;

        void Awake()
        {
            levelsContainer = transform.Find("LevelsContainer");
            btnPrev = transform.Find("UIPrevButton").GetComponent<UIButtonClickTransform>();
            btnNext = transform.Find("UINextButton").GetComponent<UIButtonClickTransform>();
        }

        void Start()
        {
            if (SceneManager.GetActiveScene().name == Constants.ScenesNames.MAIN_MENU)
            {
                // Level numbers are one-based, so level 3 opens page index 2.
                currentIndex = GameManager.Instance.SaveGame.GetLastUnlockedLevel() - 1;
            }
            else
            {
                currentIndex = GameController.Instance.CurrentLvl - 1;
            }

            UpdateContainerPosition(false);
        }

        /// <summary>
        /// The sender must be a UIBaseButton, and stage actions cast it further to UIStageButton or
        /// UIFreePlayBtn. Free play always starts at stage 1.
        /// </summary>
        private void ButtonClick(object sender, EventArgs e)
        {
            UIBaseButton btn = sender as UIBaseButton;

            switch (btn.buttonClickAction)
            {
                case GUIModel.GuiActions.Stage:
                    Debug.Log("button name: " + btn.name);
                    PlayLevel((btn as UIStageButton).LevelNumber, (btn as UIStageButton).stageNumber);
                    break;

                case GUIModel.GuiActions.FreePlayStage:
                    PlayLevel((btn as UIFreePlayBtn).LevelNumber, 1);
                    break;

                case GUIModel.GuiActions.LevelNext:
                    Debug.Log("LevelNext: " + btn.name);
                    currentIndex++;
                    UpdateContainerPosition();
                    break;

                case GUIModel.GuiActions.LevelPrev:
                    Debug.Log("LevelPrev: " + btn.name);
                    currentIndex--;
                    UpdateContainerPosition();
                    break;
            }
        }

        /// <summary>
        /// Clamps the index and disables the arrow that would leave the range, then targets x =
        /// index * -1400, so index 2 targets -2800. Any slide in progress is stopped first so two
        /// slides never run at once; with animate false the container snaps into place.
        /// </summary>
        void UpdateContainerPosition(bool animate = true)
        {
            if (currentIndex <= 0)
            {
                currentIndex = 0;
                btnPrev.Disable = true;
                btnNext.Disable = false;
            }
            else if (currentIndex >= 4)
            {
                currentIndex = 4;
                btnPrev.Disable = false;
                btnNext.Disable = true;
            }
            else
            {
                btnPrev.Disable = false;
                btnNext.Disable = false;
            }

            Debug.LogWarning("currentIndex: " + currentIndex);

            var targetPos = levelsContainer.localPosition;
            targetPos.x = currentIndex * -1400f;
            Debug.Log("targetPos.x: " + targetPos.x);

            StopAllCoroutines();

            if (animate)
            {
                if (targetPos != levelsContainer.localPosition)
                {
                    StartCoroutine(MoveContainerTo(targetPos));
                }
            }
            else
            {
                levelsContainer.localPosition = targetPos;
            }
        }

        /// <summary>
        /// Runs after Awake, so the arrow buttons are already found. It snaps without animation,
        /// and Start snaps again once the real index is known.
        /// </summary>
        void OnEnable()
        {
            foreach (var btn in GetComponentsInChildren<UIStageButton>())
            {
                btn.Refresh();
            }

            UIBaseButton.ButtonClicked += ButtonClick;

            UpdateContainerPosition(false);
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= ButtonClick;
        }

        void PlayLevel(int lvl, int stage)
        {
            GameController.Instance.CurrentLvl = lvl;
            GameController.Instance.CurrentStage = stage;

            if (OnSelect != null)
                OnSelect();
        }

        /// <summary>
        /// Waits the delay in scaled game time before GameManager loads the scene for
        /// GameController.CurrentLvl.
        /// </summary>
        private IEnumerator LoadLevelDelay(float delay)
        {
            yield return new WaitForSeconds(delay);

            GameManager.Instance.LoadLevel();
        }

        public float smoothTime = 0.1f;
        Vector3 velocity = Vector3.zero;

        /// <summary>
        /// Takes each step time from realtimeSinceStartup, so the slide still moves when
        /// Time.timeScale is zero. Unity's Vector3 comparison tolerates tiny differences, which
        /// ends the loop once SmoothDamp is close; the last line then sets the exact position.
        /// </summary>
        private IEnumerator MoveContainerTo(Vector3 targetPos)
        {
            float tmpTime = Time.realtimeSinceStartup;
            float delta = 0f;

            while (levelsContainer.localPosition != targetPos)
            {
                delta = Time.realtimeSinceStartup - tmpTime;

                tmpTime = Time.realtimeSinceStartup;

                levelsContainer.localPosition = Vector3.SmoothDamp(levelsContainer.localPosition, targetPos, ref velocity, smoothTime, 1e+06f, delta);

                yield return null;
            }

            levelsContainer.localPosition = targetPos;
        }
    }
}

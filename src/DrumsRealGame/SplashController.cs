/*
 * Runs the splash screen. Awake caches the logo and title animations, then Init starts the
 * scene-change coroutine, registers the single non-consumable no-ads product with the purchasing
 * manager and, when menu music is enabled, plays the splash clip once. A platform login is
 * requested after that. The coroutine starts the title halfway through the logo clip and hands the
 * move to the main menu to the ads manager's splash routine as a callback.
 */
using UnityEngine;
using System.Collections;
using GleyPlugins.Torvotor;

using Torvotor.Purchasing;
using System.Collections.Generic;
using Torvotor.Audio;
using Torvotor.DrumsRealGame.Game;
using static Torvotor.DrumsRealGame.Game.Settings;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame
{
    public class SplashController : MonoBehaviour
    {
        Animation mainAnimation;
        Animation titleAnimation;

        /// <summary>
        /// Assigned in the Inspector and played only when the MenuMusic setting is true.
        /// </summary>
        public AudioClip splashMusic;

        /// <summary>
        /// Seconds passed to the ads splash routine and also added to the final title wait.
        /// </summary>
        const float TIME_DELAY = 2f;

        void Awake()
        {
            mainAnimation = transform.Find("Logo").GetComponent<Animation>();
            titleAnimation = transform.Find("Title").GetComponent<Animation>();
            
            Init();

            // Initializes authentication
            GamePlatform.LogIn(null);
        }

        void Init()
        {
            StartCoroutine(ChangeScene());
            List<Product> productList = new List<Product>();

            Product noAdsProduct = new Product()
            {
                ID = Constants.Purchasing.NO_ADS_ID,
                ProductNameGooglePlay = Constants.Purchasing.NO_ADS_GOOLE_PLAY_ID,
                ProductNameApple = Constants.Purchasing.NO_ADS_IOS_ID,
                Type = UnityEngine.Purchasing.ProductType.NonConsumable
            };

            productList.Add(noAdsProduct);

            GameManager.Instance.PurchasingManager.InitializePurchasing(productList);

            if(GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.MenuMusic))
            {
                AudioManager.Instance.GetAudioSource(AudioSourceNames.Music).PlayOneShot(splashMusic);
            }
        }


        IEnumerator ChangeScene()
        {
            // Waits half the logo clip before starting the title; a 3 s clip, for example, starts
            // the title at 1.5 s.
            yield return new WaitForSeconds(mainAnimation.clip.length / 2);
            titleAnimation.Play();

            // Tells the ads manager whether ads are already disabled before its splash routine
            // starts.
            AdsManager.Instance.EnableNoAdsPayments(GameManager.Instance, true, GameManager.Instance.SettingsInstance.GetBoolValue(SettingsValuesNames.DisableAds));
            AdsManager.Instance.SplashScreenInit(() =>
            {
                GameManager.Instance.LoadMainMenu();
            }, TIME_DELAY, false, 45f);
            // Keeps the coroutine alive for the title length plus TIME_DELAY. The scene change
            // itself happens in the callback above.
            yield return new WaitForSeconds(titleAnimation.clip.length + TIME_DELAY);
        }
    }

}

/*
 * Loading runs as one coroutine started in Start, with progress kept in the static
 * CrossPromoStatus: Loading while it works, Offline when a step fails, Playing once the labels are
 * filled. Each step is a nested coroutine that is awaited and then judged only by the static state
 * it leaves: UserGeoData, CurrentAd or the status itself.
 */
using System.Collections;
using System.IO;
using TalleRo.CrossPromo.Core;
using TMPro;
using UnityEngine;

namespace TalleRo.CrossPromo
{
    /// <summary>
    /// The cross-promotion banner: it finds the player's address, asks the promo server for an ad,
    /// downloads its video, shows it and reports the impression; its button reports the click and
    /// opens the promoted app's store page.
    /// </summary>
    public class LittleBitMore : MonoBehaviour
    {
        public static LittleBitMore Instance;
        public static CrossPromoClasses.AdPreset CurrentAd;
        public static CrossPromoEnums.CrossPromoStatus CrossPromoStatus;

        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI ButtonLabel;
        public UnityEngine.UI.Button Button;

        void Awake()
        {
            Instance = this;
            Button.onClick.AddListener(ClickHandler);
        }

        void Start()
        {
            StartCoroutine(Launch());
        }

        IEnumerator Launch()
        {
            CrossPromoStatus = CrossPromoEnums.CrossPromoStatus.Loading;
            // Statics outlive a scene, so the previous ad is cleared before GetAd runs.
            CurrentAd = null;

            yield return StartCoroutine(CrossPromoServer.UserDevice.GetGeoInformation());
            if (CrossPromoServer.Analytics.UserGeoData == null)
            {
                CrossPromoStatus = CrossPromoEnums.CrossPromoStatus.Offline;
                yield break;
            }

            yield return StartCoroutine(CrossPromoServer.Interaction.GetAd(this));
            if (CurrentAd == null || !CurrentAd.Success)
            {
                CrossPromoStatus = CrossPromoEnums.CrossPromoStatus.Offline;
                yield break;
            }

            yield return StartCoroutine(CrossPromoClient.DownloadVideo(CurrentAd.Content.VideoURL, Path.Combine(Application.persistentDataPath, "crosspromo.mp4")));
            // The download returns no value here, so failure is seen only as the status having
            // been set to Offline.
            if (CrossPromoStatus == CrossPromoEnums.CrossPromoStatus.Offline)
            {
                yield break;
            }

            CrossPromoStatus = CrossPromoEnums.CrossPromoStatus.Playing;
            TitleLabel.text = CurrentAd.Content.GameTitle;
            ButtonLabel.text = CurrentAd.Content.ButtonTitle;
            StartCoroutine(CrossPromoServer.Analytics.SendImpression());
        }

        void ClickHandler()
        {
            // Clicks before Playing are ignored, so CurrentAd is not read before an ad has loaded.
            if (CrossPromoStatus != CrossPromoEnums.CrossPromoStatus.Playing)
                return;

            StartCoroutine(CrossPromoServer.Analytics.SendClick());
            Application.OpenURL(CurrentAd.TargetAppURL);
        }
    }
}

/*
 * Talks to the promo server and a geolocation service through coroutines, sharing results via
 * static fields. GetGeoInformation must finish first, because Send reads Analytics.UserGeoData for
 * the ip and geo parameters and throws while it is null. GetAd stores the parsed ad in
 * LittleBitMore.CurrentAd. SendImpression and SendClick read that ad, so an ad must be loaded
 * before either is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace TalleRo.CrossPromo.Core
{
    public class CrossPromoServer
    {
        public class Analytics
        {
            public static CrossPromoClasses.GeoData UserGeoData = null;
            public static IEnumerator SendImpression()
            {
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("campaignId", LittleBitMore.CurrentAd.CampaignID);
                // Starts the request on LittleBitMore.Instance without waiting for it, so this
                // coroutine ends before the request completes.
                LittleBitMore.Instance.StartCoroutine(Interaction.Send(CrossPromoConstants.ImpressionBranch, Params, null));
                yield break;
            }
            public static IEnumerator SendClick()
            {
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("campaignId", LittleBitMore.CurrentAd.CampaignID);
                // Only the target link is URL-encoded, because it is itself a URL nested inside
                // another query string. Send appends the other values raw.
                Params.Add("to", HttpUtility.UrlEncode(LittleBitMore.CurrentAd.TargetAppURL));
                LittleBitMore.Instance.StartCoroutine(Interaction.Send(CrossPromoConstants.ClickBranch, Params, null));
                yield break;
            }
        }

        public class Interaction
        {
            public static IEnumerator Send(string Branch, Dictionary<string, string> Params = null, UnityAction<string> Callback = null)
            {           
                // The caller's dictionary is modified in place. If it already holds "ip", "geo" or
                // "os", Dictionary.Add throws.
                if (Params == null) Params = new Dictionary<string, string>();
                Params.Add("ip", Analytics.UserGeoData.IpAddress);
                Params.Add("geo", Analytics.UserGeoData.CountryCode);
                Params.Add("os", "android");

                string Query = "?";
                // Builds "?k=v&…&" and then trims the final '&'. The three keys added above
                // guarantee at least one pair, e.g. "?campaignId=7&ip=…&geo=…&os=android".
                foreach (var Pair in Params) Query += Pair.Key + "=" + Pair.Value + "&";
                Query = Query.Remove(Query.Length - 1);

                string URL = CrossPromoConstants.ServerAdress + "/" + Branch + Application.identifier + Query;
                Debug.Log("Server Request: " + URL);
                using (UnityWebRequest Browser = UnityWebRequest.Get(URL))
                {
                    yield return Browser.Send();
                    // On failure the callback is skipped, so GetAd leaves CurrentAd as it was.
                    if (Browser.isNetworkError || Browser.isHttpError)
                    {
                        Debug.Log(Browser.error);
                        yield break;
                    }
                    if (Callback != null) Callback(Browser.downloadHandler.text);
                    Debug.Log("Server Responce: " + Browser.downloadHandler.text);
                };
            }
            public static IEnumerator GetAd(LittleBitMore Shell)
            {
                // Waits for Send to complete, and the callback replaces CurrentAd with the
                // deserialized response.
                yield return Shell.StartCoroutine(Send(CrossPromoConstants.AdBranch, null, (string Result) =>
                {
                    LittleBitMore.CurrentAd = JsonConvert.DeserializeObject<CrossPromoClasses.AdPreset>(Result);
                }));
            }
        }
        public class UserDevice
        {
            public static IEnumerator GetGeoInformation()
            {
                // Caches the lookup. Once a result is stored, later calls return at once, while a
                // failed request leaves the field null so that the next call tries again.
                if (Analytics.UserGeoData != null) yield break;
                using (UnityWebRequest Browser = UnityWebRequest.Get("http://ip-api.com/json"))
                {
                    yield return Browser.Send();
                    if (Browser.isNetworkError || Browser.isHttpError)
                    {
                        Debug.Log(Browser.error);
                        yield break;
                    }
                    // The result is stored whatever its status says, so later calls skip the
                    // lookup even after an unsuccessful status.
                    Analytics.UserGeoData = JsonConvert.DeserializeObject<CrossPromoClasses.GeoData>(Browser.downloadHandler.text);
                    Debug.Log(Browser.downloadHandler.text);
                };
            }
        }
    }
}

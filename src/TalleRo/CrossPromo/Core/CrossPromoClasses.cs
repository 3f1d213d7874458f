/*
 * Data shapes for the cross-promo JSON: an ad response with tracking URLs and display content, and
 * a result from the geolocation lookup. The ad's campaign id and target app link are not stored as
 * fields; they are parsed out of the query strings of the impression and click URLs on every read.
 */
using System;
using System.Web;
using Newtonsoft.Json;

namespace TalleRo.CrossPromo.Core
{
    public class CrossPromoClasses
    {
        public class AdPreset
        {
            [JsonProperty("success")] public bool Success;
            [JsonProperty("impUrl")] public string ImpressionURL;
            [JsonProperty("clickUrl")] public string ClickURL;
            [JsonProperty("data")] public AdDataPreset Content;

            public string CampaignID
            {
                // Parses the URL on each access and throws if ImpressionURL is null or not
                // absolute. It returns null when the key is missing, e.g. "…/cpm/x?campaignId=7"
                // yields "7".
                get { return HttpUtility.ParseQueryString(new Uri(ImpressionURL).Query).Get("campaignId"); }
            }
            public string TargetAppURL
            {
                // Same parsing as CampaignID, but reads the "to" key from ClickURL.
                get { return HttpUtility.ParseQueryString(new Uri(ClickURL).Query).Get("to"); }
            }
        }
        public class AdDataPreset
        {
            [JsonProperty("videoUrl")] public string VideoURL;
            [JsonProperty("adTitle")] public string GameTitle;
            [JsonProperty("adButton")] public string ButtonTitle;
        }
        public class GeoData
        {
            public const string Success = "success";
            [JsonProperty("status")]
            public string Status { get; set; }
            [JsonProperty("countryCode")]
            public string CountryCode { get; set; }
            [JsonProperty("query")]
            public string IpAddress { get; set; }
        }
    }
}

/*
 * Downloads a URL as a coroutine and writes the bytes to a local path. On a failed request it logs
 * the error and sets the shared cross-promo status to Offline instead of writing.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TalleRo.CrossPromo.Core
{
    public class CrossPromoClient
    {
        public static IEnumerator DownloadVideo(string URL, string FileName)
        {
            using WWW Browser = new WWW(URL);
            yield return Browser;
            if (!string.IsNullOrEmpty(Browser.error))
            {
                Debug.Log(Browser.error);
                LittleBitMore.CrossPromoStatus = CrossPromoEnums.CrossPromoStatus.Offline;
                yield break;
            }
            // File.WriteAllBytes replaces any existing file at this path.
            File.WriteAllBytes(FileName, Browser.bytes);
        }
    }
}

/*
 * On Start, downloads text from UrlToHalloweenData, deserializes it into two integers and stores
 * them through Eprefs under SK.HalloweenT and SK.HalloweenC. A download error or a null result
 * leaves the stored values unchanged.
 */
using System.Collections;
using SelriRex;
using UnityEngine;

public class HalloweenLoader : MonoBehaviour
{
    public string UrlToHalloweenData;

    private void Start()
    {
        StartCoroutine(CheckVersionOnServer());
    }

    private IEnumerator CheckVersionOnServer()
    {
        WWW dow = new WWW(UrlToHalloweenData);
        yield return dow;
        if (dow.error != null)
        {
            yield break;
        }

        var hd = dow.text.DeserializeObject<HalloweenData>();
        if (hd != null)
        {
            Eprefs.SetInt(SK.HalloweenT, hd.TurnsBetweenSpawn);
            Eprefs.SetInt(SK.HalloweenC, hd.Chance);
        }
    }

    class HalloweenData
    {
        public int TurnsBetweenSpawn;
        public int Chance;
    }
}

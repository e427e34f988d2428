/*
 * On Start it takes CustomAds' next app index, stores it in the slot its numeric name picks and
 * shows that app's image; a click opens that app's store page, then asks CustomAds to switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomAdHolder : MonoBehaviour
{
    CustomAds ads;

    // The holder's name is its number in CustomAds.DisplayAdsIndex.
    void Start()
    {
        ads = FindObjectOfType<CustomAds>();
        int app = ads.NextAdsIndex();
        ads.DisplayAdsIndex[int.Parse(gameObject.name)] = app;
        GetComponent<RawImage>().texture = Resources.Load<Texture2D>("Promotion/" + app + "Ad");
    }
    public void OnClick()
    {
        Application.OpenURL("market://details?id=" + ads.appUrls[ads.DisplayAdsIndex[int.Parse(gameObject.name)]]);
        ads.switchAds(gameObject);
    }
}

using UnityEngine;

/// <summary>
/// On both children of the MenuAd prefab: a tap on "Ad" opens the store link, a tap on "Close"
/// closes the ad.
/// </summary>
public class MenuAdButtonHandler : MonoBehaviour
{
    void OnMouseDown()
    {
        OBMENOReadXML readXML = FindObjectOfType<OBMENOReadXML>();
        if (gameObject.name == "Ad")
        {
            readXML.LoadMarketURL();
        }
        else if (gameObject.name == "Close")
        {
            readXML.CloseMenuAd();
        }
    }
}

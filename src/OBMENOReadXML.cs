/*
 * Loads the game's ad and cross-promotion settings, then moves on to the MainMenu scene. Start
 * first reads the bundled EditorDetails resource into AdIDs. A coroutine then fetches the remote
 * config into the shared static xmlDoc, trying the primary URL, then the backup URL, then the
 * bundled Resources file. readDataToVariables and ReadPopupData copy attributes from that document
 * into instance fields, AdDetails objects and static URL slots, and start texture downloads. The
 * flow ends either in a timed load of MainMenu or in a full-screen menu ad whose click or close
 * handlers start that load.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Xml;

/// <summary>
/// Derives from OBMENOMoreGames, whose MoreGamesURL and ExitPageURL fields readDataToVariables
/// fills from the config.
/// </summary>
public class OBMENOReadXML : OBMENOMoreGames
{
    #region Variables
    /// <summary>
    /// Shared by all instances and replaced on each load. readDataToVariables, showMenuAd and
    /// LoadMarketURL read it, so they can only run after LoadXMLData or LoadLocalXML has filled it.
    /// </summary>
    internal static XmlDocument xmlDoc;

    [HideInInspector]
    public string AdmobXmlData = string.Empty;

    [HideInInspector]
    public string AppodealData = string.Empty;

    [HideInInspector]
    public bool CanShowAd = true;

    [HideInInspector]
    public string PublisherName = "Sample+Studio+Team";

    [HideInInspector]
    public string PromoCode = "PROMO2015";

    /// <summary>
    /// Guards showMenuAd so the menu ad image is fetched and shown at most once per instance; it
    /// turns true only after a successful download.
    /// </summary>
    bool isMenuAdShown=false;
    			
	[HideInInspector]
	public string CurrentIDInfo;
	
	[HideInInspector]
	public string CurrentIDPopupInfo;
	
	[HideInInspector]
	public string CurrentIDLeftPopupInfo;
	
	[HideInInspector]
	public string CurrentIDRightPopupInfo;

	[HideInInspector]
	public string MenuAdImageURL;
	
	/// <summary>
	/// Set true when part 0 of CurrentIDInfo is "1"; readDataToVariables never sets it back to
	/// false.
	/// </summary>
	[HideInInspector]
	public  bool IsMenuAdOn = false;


	[HideInInspector]
	public bool IsChartboostOn = false;

    [HideInInspector]
    public bool IsNoAdsButton = false;

	[HideInInspector]
	public Texture2D MenuAdTexture;
	
	[HideInInspector]
	public Texture2D MoreGamesPopupTexture;
	
	[HideInInspector]
	public string MoreGamesPackageName;
    
    [HideInInspector]
    public bool NeedMoreGames = false;

    /// <summary>
    /// ReadPopupData replaces all three with new AdDetails objects, so values set in the Inspector
    /// do not survive a config load.
    /// </summary>
    public AdDetails MenuPopup;
    public AdDetails LevelFailPopup;
    public AdDetails LevelCompletePopup;

    /// <summary>
    /// Static slots shared across instances and rewritten by each save*Textures coroutine. The
    /// mapping is slot 1 left, 2 right, 3 left1, 4 right1, 5 third and 6 third1, each TextureNurl
    /// paired with linkNurl.
    /// </summary>
    public static string Texture1url;
    public static string link1url;
    public static string Texture2url;
    public static string link2url;
    public static string Texture3url;
    public static string link3url;
    public static string Texture4url;
    public static string link4url;
    public static string Texture5url;
    public static string link5url;
    public static string Texture6url;
    public static string link6url;


    /// <summary>
    /// Slots 1 to 4 take naimgN and nalinktoN of whichever popup was written last.
    /// </summary>
    public static string NAtexture1url;
    public static string NAlink1url;
    public static string NATexture2url;
    public static string NAlink2url;
    public static string NATexture3url;
    public static string NAlink3url;
    public static string NATexture4url;
    public static string NAlink4url;
    #endregion

    /// <summary>
    /// GetAdDetails has to run first: LoadXMLData reads AdIDs.XML_Url, Backup_XML_Url,
    /// Resources_XML_FileName and Xml_ID, which it fills.
    /// </summary>
    void Start()
    {
        GetAdDetails();
        StartCoroutine(LoadXMLData());
    }
    
    public IEnumerator LoadXMLData()
    {
        // A zero-second wait still suspends the coroutine, so the rest runs on a later frame
        // rather than inside Start.
        yield return new WaitForSeconds(0);
        Debug.Log("yes connected");
        // Reachability only reports a kind of network, not that a request will succeed. The error
        // checks below still decide which source is used.
        if (IsInternetAvailable())
        {
            WWW www = new WWW(AdIDs.XML_Url);
            yield return www;
            // Load from XML URL or Local file
            if (www.error == null)
            {
                xmlDoc = new XmlDocument();
                // With no resolver, references to external resources in the downloaded text, such
                // as a DTD, are not fetched during parsing.
                xmlDoc.XmlResolver = null;
                // LoadXml throws an XmlException on malformed text. Nothing here catches it, so
                // the coroutine stops before readDataToVariables.
                xmlDoc.LoadXml(www.text);
            }
            else
            {
                // Load from backup URL
                www = new WWW(AdIDs.Backup_XML_Url);
                // The backup URL is only tried when the primary request reports an error.
                yield return www;
                if (www.error == null)
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(www.text);
                }
                else
                {
                    // Last fallback: the bundled Resources file, used when both URLs fail.
                    LoadLocalXML();
                }
            }
        }
        else
        {
            // With no network, the bundled file is read and MainMenu is requested right away, with
            // no ad and no delay.
            LoadLocalXML();
            Application.LoadLevel("MainMenu");
        }
        // Runs on every path, including the offline one after the MainMenu request, so its own
        // timed load or menu ad is still started.
        readDataToVariables();
    }
    
    /// <summary>
    /// Copies the config into fields, then picks the next step. It shows the menu ad when part 0 of
    /// CurrentIDInfo is "1" and a network is reachable, and otherwise starts a timed load of
    /// MainMenu. Each SelectNodes(...)[0] and GetNamedItem(...).Value lookup needs its node and
    /// attribute present; a missing one throws a NullReferenceException, and nothing after it runs.
    /// </summary>
    private void readDataToVariables()
    {
        // The node name is built from the integer ID, e.g. Xml_ID 7 gives the path gameconfigs/g7.
        CurrentIDInfo = xmlDoc.SelectNodes("gameconfigs/g" + AdIDs.Xml_ID)[0].Attributes.GetNamedItem("st").Value;
        CurrentIDPopupInfo = xmlDoc.SelectNodes("gameconfigs/g" + AdIDs.Xml_ID)[0].Attributes.GetNamedItem("popupst").Value;
        CurrentIDLeftPopupInfo = xmlDoc.SelectNodes("gameconfigs/g" + AdIDs.Xml_ID)[0].Attributes.GetNamedItem("popupstLeft").Value;
        CurrentIDRightPopupInfo = xmlDoc.SelectNodes("gameconfigs/g" + AdIDs.Xml_ID)[0].Attributes.GetNamedItem("popupstRight").Value;
        PublisherName = xmlDoc.SelectNodes("gameconfigs/publisher")[0].Attributes.GetNamedItem("name").Value;
        MoreGamesPackageName = xmlDoc.SelectNodes("gameconfigs/MoreGames")[0].Attributes.GetNamedItem("url").Value;

        NeedMoreGames = bool.Parse( xmlDoc.SelectNodes("gameconfigs/MoreGames")[0].Attributes.GetNamedItem("need").Value);

        if (xmlDoc.SelectNodes("gameconfigs/Promo").Count > 0)
        {
            PromoCode = xmlDoc.SelectNodes("gameconfigs/Promo")[0].Attributes.GetNamedItem("code").Value;
        }

        Debug.Log("current id info : " + CurrentIDInfo + " :: " + PromoCode);
        // Example: "1_abc_def_0" gives IsMenuAdOn true, AppodealData "abc", AdmobXmlData "def",
        // and leaves IsNoAdsButton as it was. A string with fewer than four parts throws
        // IndexOutOfRangeException at the first missing index.
        string[] codes = CurrentIDInfo.Split('_');
        // Set Ad Settings
        if (codes[0] == "1")
        {
            BribeviaDebug.Log("Menu Ad true");
            IsMenuAdOn = true;
        }

        AppodealData = codes[1];
        AdmobXmlData = codes[2];

        if (codes[3] == "1")
        {
            IsNoAdsButton = true;
        }
        // Portrait games read node mg1 and landscape games mg2; showMenuAd follows the same split
        // with img1 and img2.
        if (AdIDs.IsPortraitGame)
        {
            MoreGamesURL = xmlDoc.SelectNodes("gameconfigs/mg1")[0].Attributes.GetNamedItem("linkto").Value;
            ExitPageURL = xmlDoc.SelectNodes("gameconfigs/mg1")[0].Attributes.GetNamedItem("exitlinkto").Value;
        }
        else
        {
            MoreGamesURL = xmlDoc.SelectNodes("gameconfigs/mg2")[0].Attributes.GetNamedItem("linkto").Value;
            ExitPageURL = xmlDoc.SelectNodes("gameconfigs/mg2")[0].Attributes.GetNamedItem("exitlinkto").Value;
        }
        if (xmlDoc.SelectNodes("gameconfigs/AdDelay").Count > 0)
        {
            string time = xmlDoc.SelectNodes("gameconfigs/AdDelay")[0].Attributes.GetNamedItem("seconds").Value;
            // Parsed with the invariant culture, so "1.5" reads as 1.5 whatever the device's
            // decimal separator.
            AdIDs.AdDelayTime = float.Parse(time, CultureInfo.InvariantCulture);
        }

        // Popup data is read before the menu-ad decision, so its texture downloads start first and
        // run alongside the ad download.
        ReadPopupData();
        if ( IsMenuAdOn && IsInternetAvailable())
        {
            StartCoroutine(showMenuAd());
        }
        else
        {
            StartCoroutine(LoadNextLevel(AdIDs.NextLevelLoadTime));
        }
    }

    /// <summary>
    /// Builds the three popups from the config and starts a texture coroutine after each popup is
    /// filled. The level-complete popup reads the same menupopup node as the menu popup. The
    /// level-fail popup takes its icon links from levelfailpopup but its na entries from menupopup.
    /// </summary>
    public void ReadPopupData()
    {
        // Fresh objects on each call, so textures from an earlier load are dropped and fetched
        // again by the coroutines.
        MenuPopup = new AdDetails();
        LevelCompletePopup = new AdDetails();
        LevelFailPopup = new AdDetails();

        MenuPopup.LeftIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("leftlinkto").Value;
        MenuPopup.RightIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("rightlinkto").Value;
        MenuPopup.LeftIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("left1linkto").Value;
        MenuPopup.RightIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("right1linkto").Value;
        MenuPopup.ThirdIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdlinkto").Value;
        MenuPopup.ThirdIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("third1linkto").Value;

        MenuPopup.LeftIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("lefticonlinkto").Value;
        MenuPopup.RightIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("righticonlinkto").Value;
        MenuPopup.LeftIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("lefticon1linkto").Value;
        MenuPopup.RightIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("righticon1linkto").Value;
        MenuPopup.thirdIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdiconlinkto").Value;
        MenuPopup.thirdIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdicon1linkto").Value;
        //null ad data
        MenuPopup.naimg1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg1").Value;
        MenuPopup.naimg2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg2").Value;
        MenuPopup.naimg3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg3").Value;
        MenuPopup.naimg4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg4").Value;
        MenuPopup.nalinkto1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto1").Value;
        MenuPopup.nalinkto2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto2").Value;
        MenuPopup.nalinkto3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto3").Value;
        MenuPopup.nalinkto4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto4").Value;

        // Each save coroutine sets the shared static URLs before its first yield. The three start
        // in order menu, complete, fail, so once this method returns the statics hold the
        // level-fail values.
        StartCoroutine(saveMenuTextures());

        LevelCompletePopup.LeftIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("leftlinkto").Value;
        LevelCompletePopup.RightIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("rightlinkto").Value;
        LevelCompletePopup.LeftIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("left1linkto").Value;
        LevelCompletePopup.RightIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("right1linkto").Value;
        LevelCompletePopup.ThirdIconURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdlinkto").Value;
        LevelCompletePopup.ThirdIcon1URL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("third1linkto").Value;

        LevelCompletePopup.LeftIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("lefticonlinkto").Value;
        LevelCompletePopup.RightIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("righticonlinkto").Value;
        LevelCompletePopup.LeftIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("lefticon1linkto").Value;
        LevelCompletePopup.RightIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("righticon1linkto").Value;
        LevelCompletePopup.thirdIconTextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdiconlinkto").Value;
        LevelCompletePopup.thirdIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("thirdicon1linkto").Value;
        //null ad data
        LevelCompletePopup.naimg1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg1").Value;
        LevelCompletePopup.naimg2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg2").Value;
        LevelCompletePopup.naimg3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg3").Value;
        LevelCompletePopup.naimg4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg4").Value;
        LevelCompletePopup.nalinkto1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto1").Value;
        LevelCompletePopup.nalinkto2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto2").Value;
        LevelCompletePopup.nalinkto3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto3").Value;
        LevelCompletePopup.nalinkto4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto4").Value;

        // Started only after every LevelCompletePopup field is set, because the coroutine reads
        // those fields before its first yield.
        StartCoroutine(saveLevelCompleteTextures());


        LevelFailPopup.LeftIconURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("leftlinkto").Value;
        LevelFailPopup.RightIconURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("rightlinkto").Value;
        LevelFailPopup.LeftIcon1URL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("left1linkto").Value;
        LevelFailPopup.RightIcon1URL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("right1linkto").Value;
        LevelFailPopup.ThirdIconURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("thirdlinkto").Value;
        LevelFailPopup.ThirdIcon1URL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("third1linkto").Value;

        LevelFailPopup.LeftIconTextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("lefticonlinkto").Value;
        LevelFailPopup.RightIconTextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("righticonlinkto").Value;
        LevelFailPopup.LeftIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("lefticon1linkto").Value;
        LevelFailPopup.RightIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("righticon1linkto").Value;
        LevelFailPopup.thirdIconTextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("thirdiconlinkto").Value;
        LevelFailPopup.thirdIcon1TextureURL = xmlDoc.SelectNodes("gameconfigs/levelfailpopup")[0].Attributes.GetNamedItem("thirdicon1linkto").Value;
        //null ad data
        LevelFailPopup.naimg1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg1").Value;
        LevelFailPopup.naimg2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg2").Value;
        LevelFailPopup.naimg3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg3").Value;
        LevelFailPopup.naimg4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("naimg4").Value;
        LevelFailPopup.nalinkto1 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto1").Value;
        LevelFailPopup.nalinkto2 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto2").Value;
        LevelFailPopup.nalinkto3 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto3").Value;
        LevelFailPopup.nalinkto4 = xmlDoc.SelectNodes("gameconfigs/menupopup")[0].Attributes.GetNamedItem("nalinkto4").Value;
        StartCoroutine(saveLevelFailTextures());

    }


    /// <summary>
    /// Publishes the menu popup's URLs into the static slots, then downloads its six icon textures
    /// one after another. Each download waits for the previous one. A failed download leaves that
    /// texture field unset, and the coroutine moves on to the next.
    /// </summary>
    public IEnumerator saveMenuTextures()
    {
        Texture1url = MenuPopup.LeftIconTextureURL;
        link1url = MenuPopup.LeftIconURL;

        Texture2url = MenuPopup.RightIconTextureURL;
        link2url = MenuPopup.RightIconURL;

        Texture3url = MenuPopup.LeftIcon1TextureURL;
        link3url = MenuPopup.LeftIcon1URL;

        Texture4url = MenuPopup.RightIcon1TextureURL;
        link4url = MenuPopup.RightIcon1URL;

        Texture5url = MenuPopup.thirdIconTextureURL;
        link5url = MenuPopup.ThirdIconURL;

        Texture6url = MenuPopup.thirdIcon1TextureURL;
        link6url = MenuPopup.ThirdIcon1URL;

        //Null Ad

        NAtexture1url = MenuPopup.naimg1;
        NAlink1url = MenuPopup.nalinkto1;

        NATexture2url = MenuPopup.naimg2;
        NAlink2url = MenuPopup.nalinkto2;

        NATexture3url = MenuPopup.naimg3;
        NAlink3url = MenuPopup.nalinkto3;

        NATexture4url = MenuPopup.naimg4;
        NAlink4url = MenuPopup.nalinkto4;




        // Download order is left, right, third, left1, right1, third1, which differs from the slot
        // order above.
        WWW www = new WWW(MenuPopup.LeftIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.LeftIconTexture = www.texture;
        }
        www = new WWW(MenuPopup.RightIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.RightIconTexture = www.texture;
        }
        www = new WWW(MenuPopup.thirdIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.ThirdIconTexture = www.texture;
        }
        www = new WWW(MenuPopup.LeftIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.LeftIcon1Texture = www.texture;
        }
        www = new WWW(MenuPopup.RightIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.RightIcon1Texture = www.texture;
        }
        www = new WWW(MenuPopup.thirdIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            MenuPopup.ThirdIcon1Texture = www.texture;
        }


    }
    /// <summary>
    /// Same as saveMenuTextures for the level-complete popup.
    /// </summary>
    public IEnumerator saveLevelCompleteTextures()
    {
        Texture1url = LevelCompletePopup.LeftIconTextureURL;
        link1url = LevelCompletePopup.LeftIconURL;

        Texture2url = LevelCompletePopup.RightIconTextureURL;
        link2url = LevelCompletePopup.RightIconURL;

        Texture3url = LevelCompletePopup.LeftIcon1TextureURL;
        link3url = LevelCompletePopup.LeftIcon1URL;

        Texture4url = LevelCompletePopup.RightIcon1TextureURL;
        link4url = LevelCompletePopup.RightIcon1URL;

        Texture5url = LevelCompletePopup.thirdIconTextureURL;
        link5url = LevelCompletePopup.ThirdIconURL;

        Texture6url = LevelCompletePopup.thirdIcon1TextureURL;
        link6url = LevelCompletePopup.ThirdIcon1URL;

        NAtexture1url = LevelCompletePopup.naimg1;
        NAlink1url = LevelCompletePopup.nalinkto1;

        NATexture2url = LevelCompletePopup.naimg2;
        NAlink2url = LevelCompletePopup.nalinkto2;

        NATexture3url = LevelCompletePopup.naimg3;
        NAlink3url = LevelCompletePopup.nalinkto3;

        NATexture4url = LevelCompletePopup.naimg4;
        NAlink4url = LevelCompletePopup.nalinkto4;

        WWW www = new WWW(LevelCompletePopup.LeftIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.LeftIconTexture = www.texture;
        }
        www = new WWW(LevelCompletePopup.RightIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.RightIconTexture = www.texture;
        }
        www = new WWW(LevelCompletePopup.thirdIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.ThirdIconTexture = www.texture;
        }
        www = new WWW(LevelCompletePopup.LeftIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.LeftIcon1Texture = www.texture;
        }
        www = new WWW(LevelCompletePopup.RightIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.RightIcon1Texture = www.texture;
        }
        www = new WWW(LevelCompletePopup.thirdIcon1TextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelCompletePopup.ThirdIcon1Texture = www.texture;
        }

    }
    /// <summary>
    /// Fills every static URL slot from the level-fail popup, but downloads only its left and right
    /// icon textures, in that order.
    /// </summary>
    public IEnumerator saveLevelFailTextures()
    {

        Texture1url = LevelFailPopup.LeftIconTextureURL;
        link1url = LevelFailPopup.LeftIconURL;

        Texture2url = LevelFailPopup.RightIconTextureURL;
        link2url = LevelFailPopup.RightIconURL;

        Texture3url = LevelFailPopup.LeftIcon1TextureURL;
        link3url = LevelFailPopup.LeftIcon1URL;

        Texture4url = LevelFailPopup.RightIcon1TextureURL;
        link4url = LevelFailPopup.RightIcon1URL;

        Texture5url = LevelFailPopup.thirdIconTextureURL;
        link5url = LevelFailPopup.ThirdIconURL;

        Texture6url = LevelFailPopup.thirdIcon1TextureURL;
        link6url = LevelFailPopup.ThirdIcon1URL;


        NAtexture1url = LevelFailPopup.naimg1;
        NAlink1url = LevelFailPopup.nalinkto1;

        NATexture2url = LevelFailPopup.naimg2;
        NAlink2url = LevelFailPopup.nalinkto2;

        NATexture3url = LevelFailPopup.naimg3;
        NAlink3url = LevelFailPopup.nalinkto3;

        NATexture4url = LevelFailPopup.naimg4;
        NAlink4url = LevelFailPopup.nalinkto4;

        WWW www = new WWW(LevelFailPopup.LeftIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelFailPopup.LeftIconTexture = www.texture;
        }
        www = new WWW(LevelFailPopup.RightIconTextureURL);
        yield return www;
        if (www.error == null)
        {
            LevelFailPopup.RightIconTexture = www.texture;
        }

    }

    /// <summary>
    /// Loads the MainMenu scene after waitTime seconds. Several paths start this coroutine,
    /// including LoadMarketURL and CloseMenuAd, and each start makes a separate load request.
    /// </summary>
    public IEnumerator LoadNextLevel(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Application.LoadLevel("MainMenu");

    }

    /// <summary>
    /// Picks img1 or img2 from mpad by orientation and downloads it. On success it stores the
    /// texture and builds the overlay; on failure it falls back to the timed MainMenu load. The
    /// success path starts no load, so leaving the menu ad depends on LoadMarketURL or CloseMenuAd
    /// being called.
    /// </summary>
    IEnumerator showMenuAd()
    {
        if (isMenuAdShown == false)
        {
            if (AdIDs.IsPortraitGame)
                MenuAdImageURL = xmlDoc.SelectNodes("gameconfigs/mpad")[0].Attributes.GetNamedItem("img1").Value;
            else
                MenuAdImageURL = xmlDoc.SelectNodes("gameconfigs/mpad")[0].Attributes.GetNamedItem("img2").Value;

            WWW www = new WWW(MenuAdImageURL);
            
            yield return www;
            if (www.error == null)
            {
                MenuAdTexture = www.texture;
                isMenuAdShown = true;
                createObj();

            }
            else
            {
                StartCoroutine(LoadNextLevel(AdIDs.NextLevelLoadTime));
            }
        }
    }

    /// <summary>
    /// Starts the MainMenu load with no delay, then opens the mpad linkto address. The coroutine's
    /// zero wait resumes on a later frame, so OpenURL runs before the scene changes.
    /// </summary>
    public void LoadMarketURL()
    {
        string url = xmlDoc.SelectNodes("gameconfigs/mpad")[0].Attributes.GetNamedItem("linkto").Value;
        StartCoroutine(LoadNextLevel(0));
        Application.OpenURL(url);

    }

    /// <summary>
    /// Waits half a second, then loads MainMenu.
    /// </summary>
    public void CloseMenuAd()
    {
        StartCoroutine(LoadNextLevel(0.5f));
    }
	
	/// <summary>
	/// Builds the full-screen overlay from the Prefabs/MenuAd resource, at most one at a time: if
	/// any MenuAdButtonHandler exists, nothing is created. It needs Camera.main to be orthographic
	/// and the prefab to have at least two renderers.
	/// </summary>
	void createObj(){
		if(FindObjectOfType<MenuAdButtonHandler>() != null){
			return;
		}
		GameObject menuAdObj = Instantiate(Resources.Load("Prefabs/MenuAd")) as GameObject;
		Renderer[] rends = menuAdObj.GetComponentsInChildren<Renderer>();
		// An orthographic camera's visible world height is twice its size, and the width is that
		// height times the aspect. Example: size 5 and aspect 16/9 give height 10 and width about
		// 17.78.
		float screenHeight = Camera.main.orthographicSize * 2;
		float screenWidth = Camera.main.aspect * screenHeight;
		// The first renderer in GetComponentsInChildren order, which begins with the root, is
		// scaled to fill the view and shows MenuAdTexture.
		rends[0].transform.localScale = new Vector3(screenWidth, screenHeight, 1);
		rends[0].material.mainTexture = MenuAdTexture;
		// The second renderer keeps its y and z, and its x becomes half the view width minus its
		// own x scale. E.g. 8.89 − 1 = 7.89 for a scale of 1, which puts it near the right edge
		// when the camera is centred on x = 0.
		rends[1].transform.position = new Vector3(screenWidth / 2 - rends[1].transform.localScale.x, rends[1].transform.position.y, rends[1].transform.position.z);
		
	}
	
	
	/// <summary>
	/// Reads the bundled config through Resources.Load, which takes a path without extension, so a
	/// trailing .xml is cut off first, e.g. "config.xml" becomes "config". The trimmed name is
	/// written back to AdIDs, so SaveAdDetails later stores that form. A missing resource leads to
	/// an exception that is only logged, leaving xmlDoc as a new empty document.
	/// </summary>
	void LoadLocalXML()
	{
		try
		{
			
			xmlDoc = new XmlDocument();
			if(AdIDs.Resources_XML_FileName.EndsWith(".xml")){
				AdIDs.Resources_XML_FileName = AdIDs.Resources_XML_FileName.Substring(0, AdIDs.Resources_XML_FileName.Length-4);
			}
			TextAsset textasset = (TextAsset)Resources.Load(AdIDs.Resources_XML_FileName);
			xmlDoc.LoadXml(textasset.text);
		}
		catch (XmlException xmlex)
		{
			BribeviaDebug.LogError("Bribevia XML reading error please check resources xml file name with the name you have given " + xmlex.Message);
		}
		catch (Exception ex)
		{
			Debug.Log("Exception " + ex.Message);
		}
	}
	
	/// <summary>
	/// Counterpart of GetAdDetails. It loads Resources/EditorDetails.xml under
	/// Application.dataPath, overwrites the text of every matching element with the current AdIDs
	/// value and saves the file. The //adsetup paths match adsetup elements anywhere in the file.
	/// An absent element is not created, so its value is not stored, and the file has to exist
	/// already because XmlDocument.Load throws otherwise.
	/// </summary>
	public static void SaveAdDetails()
	{
		string filepath = Application.dataPath + "/Resources/EditorDetails.xml";
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.Load(filepath);
		XmlNodeList nodes = xmldoc.SelectNodes("//adsetup/AdmobID");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.Admob_ID;
		}
		nodes = xmldoc.SelectNodes("//adsetup/AppodealKey");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.AppodealKey;
		}
		nodes = xmldoc.SelectNodes("//adsetup/XmlUrl");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.XML_Url;
		}
		nodes = xmldoc.SelectNodes("//adsetup/BackUpXmlUrl");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.Backup_XML_Url;
		}
		nodes = xmldoc.SelectNodes("//adsetup/LocalXmlFileName");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.Resources_XML_FileName;
		}
		nodes = xmldoc.SelectNodes("//adsetup/XmlID");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.Xml_ID.ToString();
		}
		nodes = xmldoc.SelectNodes("//adsetup/IsPortraitGame");
		foreach (XmlNode node in nodes)
		{
			// bool.ToString gives True or False, which bool.Parse in GetAdDetails reads back; the
			// float values written below are read back with float.Parse there.
			node.InnerText = AdIDs.IsPortraitGame.ToString();
		}
		nodes = xmldoc.SelectNodes("//adsetup/NextLevel");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.NextLevel;
		}
		nodes = xmldoc.SelectNodes("//adsetup/LevelLoadTime");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.NextLevelLoadTime.ToString();
		}
        nodes = xmldoc.SelectNodes("//adsetup/AdDelayTime");
        foreach (XmlNode node in nodes)
        {
            node.InnerText = AdIDs.AdDelayTime.ToString();
        }
		nodes = xmldoc.SelectNodes("//adsetup/ClientID");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.ClientID;
		}
		nodes = xmldoc.SelectNodes("//adsetup/LeaderBoardID");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.LeaderBoardID;
		}
		nodes = xmldoc.SelectNodes("//adsetup/MarketLink");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.GameUrl;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GameName");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.GameName;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GameCaption");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.GameCaption;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GameIconURL");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.IconURL;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GameDescription");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.Description;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GamePackageName");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.GamePackageName;
		}
		nodes = xmldoc.SelectNodes("//adsetup/GoogleIABKey");
		foreach (XmlNode node in nodes)
		{
			node.InnerText = AdIDs.GoogleIABKey;
		}
		xmldoc.Save(filepath);
		
	}
	
	/// <summary>
	/// Fills AdIDs from the EditorDetails resource. Paths are relative to the document, so the root
	/// element must be adsetup. Every listed element must exist and parse; if one fails the method
	/// throws, and the fields after it keep their old values.
	/// </summary>
	public static void GetAdDetails()
	{
		XmlDocument xmldoc = new XmlDocument();
		string xmldata = ((TextAsset)Resources.Load("EditorDetails")).text;
		xmldoc.LoadXml(xmldata);
		AdIDs.Admob_ID = xmldoc.SelectNodes("adsetup/AdmobID")[0].InnerText;
		AdIDs.AppodealKey = xmldoc.SelectNodes("adsetup/AppodealKey")[0].InnerText;
		AdIDs.XML_Url = xmldoc.SelectNodes("adsetup/XmlUrl")[0].InnerText;
		AdIDs.Backup_XML_Url = xmldoc.SelectNodes("adsetup/BackUpXmlUrl")[0].InnerText;
		AdIDs.Resources_XML_FileName = xmldoc.SelectNodes("adsetup/LocalXmlFileName")[0].InnerText;
		// XmlID must be an integer, because it later forms the g<ID> node name looked up in the
		// remote config.
		AdIDs.Xml_ID = int.Parse(xmldoc.SelectNodes("adsetup/XmlID")[0].InnerText);
		AdIDs.IsPortraitGame = bool.Parse(xmldoc.SelectNodes("adsetup/IsPortraitGame")[0].InnerText);
		AdIDs.NextLevel = xmldoc.SelectNodes("adsetup/NextLevel")[0].InnerText;
		AdIDs.NextLevelLoadTime = float.Parse(xmldoc.SelectNodes("adsetup/LevelLoadTime")[0].InnerText);
		AdIDs.AdDelayTime = float.Parse(xmldoc.SelectNodes("adsetup/AdDelayTime")[0].InnerText);
		AdIDs.ClientID = xmldoc.SelectNodes("adsetup/ClientID")[0].InnerText;
		AdIDs.LeaderBoardID = xmldoc.SelectNodes("adsetup/LeaderBoardID")[0].InnerText;
		AdIDs.GameUrl = xmldoc.SelectNodes("adsetup/MarketLink")[0].InnerText;
		AdIDs.GameName = xmldoc.SelectNodes("adsetup/GameName")[0].InnerText;
		AdIDs.GameCaption = xmldoc.SelectNodes("adsetup/GameCaption")[0].InnerText;
		AdIDs.IconURL = xmldoc.SelectNodes("adsetup/GameIconURL")[0].InnerText;
		AdIDs.Description = xmldoc.SelectNodes("adsetup/GameDescription")[0].InnerText;
		AdIDs.GamePackageName = xmldoc.SelectNodes("adsetup/GamePackageName")[0].InnerText;
		AdIDs.GoogleIABKey = xmldoc.SelectNodes("adsetup/GoogleIABKey")[0].InnerText;
		
	}
	
	/// <summary>
	/// True only for carrier data or local-network reachability; NotReachable gives false.
	/// </summary>
	public static bool IsInternetAvailable()
	{
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			return true;
		}
		return false;
		
	}
	
	/// <summary>
	/// Builds the overlay on demand with whatever MenuAdTexture currently holds; the check in
	/// createObj still prevents a second copy.
	/// </summary>
	public void showMenuAddisplay()
	{
		createObj();
	}
}

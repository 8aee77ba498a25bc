/*
 * A plain serializable record for one popup: six link URLs, six icon image URLs, four null-ad
 * image and link pairs, and six textures for the downloaded icons. It holds no logic.
 * [System.Serializable] lets Unity store it inside a component and show it in the inspector.
 */
using UnityEngine;

/// <summary>
/// One popup's links, icon URLs, null-ad data and the icons downloaded for it.
/// </summary>
[System.Serializable]
public class AdDetails
{
    public string LeftIconURL;
    public string RightIconURL;
    public string LeftIcon1URL;
    public string RightIcon1URL;
    public string ThirdIconURL;
    public string ThirdIcon1URL;

    public string LeftIconTextureURL;
    public string RightIconTextureURL;
    public string LeftIcon1TextureURL;
    public string RightIcon1TextureURL;
    public string thirdIconTextureURL;
    public string thirdIcon1TextureURL;

    public string naimg1;
    public string naimg2;
    public string naimg3;
    public string naimg4;
    public string nalinkto1;
    public string nalinkto2;
    public string nalinkto3;
    public string nalinkto4;

    /// <summary>
    /// The textures are declared Left, Right, Third, then the 1 variants, unlike the URL fields
    /// above, so pair them by name rather than by position.
    /// </summary>
    public Texture2D LeftIconTexture;
    public Texture2D RightIconTexture;
    public Texture2D ThirdIconTexture;
    public Texture2D LeftIcon1Texture;
    public Texture2D RightIcon1Texture;
    public Texture2D ThirdIcon1Texture;
}

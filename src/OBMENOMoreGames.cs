using UnityEngine;

/// <summary>
/// Base of OBMENOReadXML: the more-games and exit page links that the config sets.
/// </summary>
public class OBMENOMoreGames : MonoBehaviour
{
    [HideInInspector]
    public string MoreGamesURL;

    [HideInInspector]
    public string ExitPageURL;
}

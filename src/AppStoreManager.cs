using UnityEngine;

/// <summary>
/// Persistent singleton that opens the store pages: the developer's other games and this game's
/// rating page.
/// </summary>
public class AppStoreManager : MonoBehaviour
{
    private static AppStoreManager instance;

    [SerializeField] private string moreGamesUrl;

    private AppStoreManager()
    {
    }

    public static AppStoreManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    public void OpenMoreGames()
    {
        Application.OpenURL(moreGamesUrl);
    }

    public void OpenRatingPage()
    {
        // The store finds the game's page by its app identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}

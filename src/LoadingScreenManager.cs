/*
 * Keeps one LoadingScreenManager across scenes to spawn the loading-screen prefab.
 * ShowLoadingScreen creates a screen it does not keep a reference to and marks IsVisible.
 * ShowLoadingScreenFor creates one and destroys it after a delay, after which IsVisible is
 * cleared.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreenManager : MonoBehaviour
{
    private static LoadingScreenManager instance;

    [SerializeField]
    private GameObject loadingScreenPrefab;

    private GameObject loadingScreen;

    private LoadingScreenManager()
    {
    }

    public static LoadingScreenManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool IsVisible { get; private set; }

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

    public void ShowLoadingScreen()
    {
        Instantiate(loadingScreenPrefab);

        IsVisible = true;
    }

    public void ShowLoadingScreenFor(float duration)
    {
        loadingScreen = Instantiate(loadingScreenPrefab);

        StartCoroutine(HideLoadingScreenCo(loadingScreen, duration));
    }

    private IEnumerator HideLoadingScreenCo(GameObject screen, float delay)
    {
        // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the screen stays up until
        // time resumes.
        yield return new WaitForSeconds(delay);

        // Unity's null check is also true for a destroyed object, for example one removed by a
        // scene load during the wait.
        if (screen != null)
            Destroy(screen);

        IsVisible = false;
    }
}

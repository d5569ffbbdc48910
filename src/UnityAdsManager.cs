using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

/// <summary>
/// Persistent singleton over the ads service; the first instance initialises it, then rewarded and
/// non-rewarded placements are loaded or shown by id.
/// </summary>
public class UnityAdsManager : MonoBehaviour
{
    private static UnityAdsManager instance;

    [SerializeField] private string gameId;
    [SerializeField] private bool testMode;
    [SerializeField] private string rewardedPlacementId;
    [SerializeField] private string nonRewardedPlacementId;

    private UnityAdsManager()
    {
    }

    public static UnityAdsManager Instance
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

            Advertisement.Initialize(gameId, testMode);
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// onFinished runs only when the ad has been watched to the end.
    /// </summary>
    public void ShowRewardedAd(UnityAction onFinished = null)
    {
        Advertisement.Show(rewardedPlacementId, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished && onFinished != null)
                    onFinished();
            }
        });
    }

    public void LoadRewardedAd()
    {
        Advertisement.Load(rewardedPlacementId);
    }

    public void ShowNonRewardedAd()
    {
        Advertisement.Show(nonRewardedPlacementId);
    }
}

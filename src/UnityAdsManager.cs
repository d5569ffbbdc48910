using UnityEngine;
using UnityEngine.Advertisements;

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

    public void ShowRewardedAd()
    {
        Advertisement.Show(rewardedPlacementId);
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

// Stand-in for the Unity Ads service: initialising, loading and showing a placement are logged.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Ads: initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static void Load(string placementId)
        {
            Debug.Log("Ads: load " + placementId);
        }

        public static void Show(string placementId)
        {
            Debug.Log("Ads: show " + placementId);
        }
    }
}

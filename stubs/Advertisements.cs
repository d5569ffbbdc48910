// Stand-in for the Unity Ads service: initialising, loading and showing a placement are logged. A shown
// ad is watched to the end unless a test has set Skipped, as a player skipping it.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool Skipped;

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

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Show(placementId);
            showOptions.resultCallback?.Invoke(Skipped ? ShowResult.Skipped : ShowResult.Finished);
        }
    }
}

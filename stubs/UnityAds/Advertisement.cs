// Stand-in for UnityEngine.Advertisements (Advertisement, ShowOptions, ShowResult): a plain stand-in
// for an ad service, not rebuilt. Initialize marks it initialized, IsReady is true once initialized,
// and Show answers at once with Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        /// <summary>The ad is watched to the end at once.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}

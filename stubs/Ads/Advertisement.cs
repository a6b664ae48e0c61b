// Stand-in for Unity Ads (UnityEngine.Advertisements, 2.x API as AdManager calls it). A placement
// is ready unless a video is playing; Show plays it and reports the result on a later frame.
// The result is a setting: environment variable ADS_VIDEO_RESULT (Finished, Skipped or Failed),
// else Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool playing;

        /// <summary>
        /// What a shown video reports.
        /// </summary>
        public static ShowResult videoResult
        {
            get
            {
                ShowResult fromEnvironment;
                string text = Environment.GetEnvironmentVariable("ADS_VIDEO_RESULT");
                if (text != null && Enum.TryParse(text.Trim(), true, out fromEnvironment)
                    && Enum.IsDefined(typeof(ShowResult), fromEnvironment))
                {
                    return fromEnvironment;
                }
                return ShowResult.Finished;
            }
        }

        public static bool IsReady(string placementId)
        {
            return !playing;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (playing)
            {
                ServiceCallbacks.Later(() => Report(showOptions, ShowResult.Failed));
                return;
            }
            playing = true;
            ServiceCallbacks.Later(() =>
            {
                playing = false;
                Report(showOptions, videoResult);
            });
        }

        static void Report(ShowOptions showOptions, ShowResult result)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}

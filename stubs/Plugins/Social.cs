// Stand-in for the social SDKs (Play Game Services, Facebook, Amazon): not supported and not signed
// in unless a test sets it; calls are logged, and a test sends the SDK's replies with Raise*.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.ASocial
{
    public static class Amazon
    {
        public static void SyncOnExit()
        {
            Debug.Log("Amazon.SyncOnExit()");
        }
    }

    public class FacebookEventArgs : EventArgs
    {
        public enum FaceBookLoginStatus
        {
            CONNECTED,
            CANCELLED,
            FAILED
        }

        private readonly FaceBookLoginStatus _status;

        public FacebookEventArgs(FaceBookLoginStatus status)
        {
            _status = status;
        }

        public FaceBookLoginStatus GetStatus()
        {
            return _status;
        }
    }

    public static class Facebook
    {
        public static event EventHandler<FacebookEventArgs> FacebookLoginHandler;

        public static void ExtendAccess()
        {
            Debug.Log("Facebook.ExtendAccess()");
        }

        /// <summary>Posts to the feed; keys and values alternate.</summary>
        public static void Post(string[] flatKeyValuePairs)
        {
            Debug.Log("Facebook.Post([" + string.Join(", ", flatKeyValuePairs) + "])");
        }

        /// <summary>Stand-in only: the SDK reports the end of a login.</summary>
        public static void RaiseLogin(FacebookEventArgs args)
        {
            if (FacebookLoginHandler != null)
            {
                FacebookLoginHandler(null, args);
            }
        }
    }

    public class RetrievedTopScoresLeaderboardArgs : EventArgs
    {
        public string mLeaderboardID;

        public List<PlayGameServices.RetrievedTopLeaderboard> mLeaderboards;
    }

    public static class PlayGameServices
    {
        /// <summary>A leaderboard's top scores; the game only keeps the lists.</summary>
        public class RetrievedTopLeaderboard
        {
        }

        public static event EventHandler onConnectedToPGSHandler;

        public static event EventHandler onConnectionToPGSFailed;

        public static event EventHandler onDisconnectedFromPGSHandler;

        public static event EventHandler onCloudLoadSuccessHandler;

        public static event EventHandler onCloudLoadNoDataHandler;

        public static event EventHandler onCloudLoadNetworkErrorHandler;

        public static event EventHandler onCloudConflictHandler;

        public static event EventHandler<RetrievedTopScoresLeaderboardArgs> onLeaderboardScoresRetrievalCompleteHandler;

        public static event EventHandler<RetrievedTopScoresLeaderboardArgs> onLeaderboardScoresRetrievalCompleteNoDataHandler;

        public static event EventHandler onLeaderboardScoresRetrievalFailedHandler;

        /// <summary>Stand-in only: whether the device has Play services (default false).</summary>
        public static bool Supported { get; set; }

        /// <summary>Default false; the setter is stand-in only (the SDK signs in after SignIn).</summary>
        public static bool IsSignedIn { get; set; }

        /// <summary>Stand-in only: what GetcloudSave returns (null: no data).</summary>
        public static byte[] CloudSave { get; set; }

        /// <summary>Stand-in only: what GetCloudSaveServerData returns (null: no data).</summary>
        public static byte[] CloudSaveServerData { get; set; }

        public static bool IsPlayServicesSupportedOnDevice()
        {
            return Supported;
        }

        public static void SignIn()
        {
            Debug.Log("PlayGameServices.SignIn()");
        }

        public static void LoadFromCloud()
        {
            Debug.Log("PlayGameServices.LoadFromCloud()");
        }

        public static byte[] GetcloudSave()
        {
            return CloudSave;
        }

        public static byte[] GetCloudSaveServerData()
        {
            return CloudSaveServerData;
        }

        public static void ResolveConflict(bool useServer)
        {
            Debug.Log("PlayGameServices.ResolveConflict(" + useServer + ")");
        }

        /// <summary>
        /// Stand-in only: the SDK raises the event of that name (e.g. "onCloudConflictHandler");
        /// the two leaderboard-score events take RetrievedTopScoresLeaderboardArgs.
        /// </summary>
        public static void Raise(string eventName, EventArgs args)
        {
            EventHandler handler;
            EventHandler<RetrievedTopScoresLeaderboardArgs> scores = null;
            switch (eventName)
            {
                case "onConnectedToPGSHandler":
                    handler = onConnectedToPGSHandler;
                    break;
                case "onConnectionToPGSFailed":
                    handler = onConnectionToPGSFailed;
                    break;
                case "onDisconnectedFromPGSHandler":
                    handler = onDisconnectedFromPGSHandler;
                    break;
                case "onCloudLoadSuccessHandler":
                    handler = onCloudLoadSuccessHandler;
                    break;
                case "onCloudLoadNoDataHandler":
                    handler = onCloudLoadNoDataHandler;
                    break;
                case "onCloudLoadNetworkErrorHandler":
                    handler = onCloudLoadNetworkErrorHandler;
                    break;
                case "onCloudConflictHandler":
                    handler = onCloudConflictHandler;
                    break;
                case "onLeaderboardScoresRetrievalFailedHandler":
                    handler = onLeaderboardScoresRetrievalFailedHandler;
                    break;
                case "onLeaderboardScoresRetrievalCompleteHandler":
                    handler = null;
                    scores = onLeaderboardScoresRetrievalCompleteHandler;
                    break;
                case "onLeaderboardScoresRetrievalCompleteNoDataHandler":
                    handler = null;
                    scores = onLeaderboardScoresRetrievalCompleteNoDataHandler;
                    break;
                default:
                    throw new ArgumentException("No PlayGameServices event " + eventName);
            }
            if (handler != null)
            {
                handler(null, args);
            }
            if (scores != null)
            {
                scores(null, (RetrievedTopScoresLeaderboardArgs)args);
            }
        }
    }
}

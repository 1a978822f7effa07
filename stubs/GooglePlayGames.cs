// Stand-in for Google Play Games, which can't be had here: no Google service, only a local player
// and the members that src/ calls, written from those callers. Callbacks come at once.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        bool signedIn;
        // Cleared by a test: the connection is lost after sign-in, and reports fail.
        public bool online = true;
        // The best score reported to each leaderboard id.
        Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            Instance = new PlayGamesPlatform();
        }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Console.WriteLine("Play Games: signed in as the local player");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!signedIn || !online || board == null)
            {
                callback(false);
                return;
            }
            bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board));
            Console.WriteLine("Play Games: " + board + " got score " + score);
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            bool reported = board != null && bestScores.ContainsKey(board);
            Console.WriteLine("Play Games: leaderboard " + board + ": " + (reported ? "local player " + bestScores[board] : "no scores"));
        }

        public void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            if (!signedIn || !online)
            {
                callback(false);
                return;
            }
            Console.WriteLine("Play Games: achievement " + achievement + " unlocked");
            callback(true);
        }
    }
}

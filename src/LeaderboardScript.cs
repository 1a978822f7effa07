/*
 * Connects to Google Play Games and reports scores and score achievements for the game-over
 * screen. Start loads the saved achievement rank and the difficulty, picks the leaderboard ID for
 * that difficulty, publishes the static instance and begins sign-in. Reports are sent only after
 * the sign-in callback sets the authenticated flag. Ranks 1 to 5 map the five achievement IDs in
 * increasing score order, and the highest confirmed rank is kept in PlayerPrefs so that rank and
 * lower ones are not reported again.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderboardScript : MonoBehaviour {

    public const string Achieve_Score100 = "ACHIEVEMENT_ID_SCORE100";
    public const string Achieve_Score300 = "ACHIEVEMENT_ID_SCORE300";
    public const string Achieve_Score900 = "ACHIEVEMENT_ID_SCORE900";
    public const string Achieve_Score2700 = "ACHIEVEMENT_ID_SCORE2700";
    public const string Achieve_Score8100 = "ACHIEVEMENT_ID_SCORE8100";

    /// <summary>
    /// TriggerAchievement compares these ranks with achieves, the highest rank already confirmed.
    /// </summary>
    private const int achieve100 = 1;
    private const int achieve300 = 2;
    private const int achieve900 = 3;
    private const int achieve2700 = 4;
    private const int achieve8100 = 5;

    public static LeaderboardScript instance;
    private string leaderBoardID; //leaderboard record
    private string googleleaderBoardID;
    private bool isAuthenticatedToGameCenter = false; //device authenticated var

    /// <summary>
    /// Highest achievement rank reported successfully, 0 when none, loaded from and saved to the
    /// "achieves" PlayerPrefs key.
    /// </summary>
    public int achieves;
    // Use this for initialization
    void Start ()
    {
        achieves = PlayerPrefs.GetInt("achieves", 0);
        int Difficult = PlayerPrefs.GetInt("difficult", 1);
		leaderBoardID = "com.example.game.highscore"+Difficult.ToString();

        // A difficulty outside 1 to 3 leaves googleleaderBoardID null.
        switch (Difficult)
        {
            case 1: googleleaderBoardID = "LEADERBOARD_ID_1";
                break;
            case 2: googleleaderBoardID = "LEADERBOARD_ID_2";
                break;
            case 3: googleleaderBoardID = "LEADERBOARD_ID_3";
                break;

        }
        instance = this;

        AuthenticateToGameCenter ();
    }
	
	public void updateScore(long score)
    {       
        // Before sign-in succeeds the score is dropped rather than queued, and scores of zero or
        // less are never sent.
        if (isAuthenticatedToGameCenter)
        {
            if (score > 0)
            { 
                ReportScore(score, googleleaderBoardID);
            }
        }
    }

    public void ShowLeaderboard()
    {
        Debug.Log("GPGS: leaderboard show");
        PlayGamesPlatform.Instance.ShowLeaderboardUI(googleleaderBoardID);
    }

    void OnLeaderBoard() {
		PlayGamesPlatform.Instance.ShowLeaderboardUI (googleleaderBoardID);
	}

    void AuthenticateToGameCenter()
    {
		Debug.Log("GPGS: Init");
		PlayGamesClientConfiguration config = new	PlayGamesClientConfiguration.Builder()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);

		isAuthenticatedToGameCenter = false;
		// Only a sign-in that succeeds counts as authenticated.
		PlayGamesPlatform.Instance.Authenticate((bool a)=> {
			Debug.Log("GPGS: authenticate");
			isAuthenticatedToGameCenter = a;
			Debug.Log("GPGS: auth true");
		});
    }

    void ReportScore(long score, string gooleaderboardID) 
    {
        Debug.Log("Reporting score " + score + " on leaderboard " + gooleaderboardID);
		PlayGamesPlatform.Instance.ReportScore(score, gooleaderboardID, delegate(bool success)
		{
			Debug.Log("Reporting score " + score + " on leaderboard " + gooleaderboardID);
		});

    }

    public void TriggerAchievement(string achievement)
    {
        // An unknown ID leaves SelectAchieve at 0, so with a stored rank of 0 or more nothing is
        // reported.
        int SelectAchieve = 0;
        if (achievement== Achieve_Score100)
        {
            SelectAchieve = achieve100;            
        }
        else if (achievement == Achieve_Score300)
        {
            SelectAchieve = achieve300;
        }
        else if (achievement == Achieve_Score900)
        {
            SelectAchieve = achieve900;
        }
        else if (achievement == Achieve_Score2700)
        {
            SelectAchieve = achieve2700;
        }
        else if (achievement == Achieve_Score8100)
        {
            SelectAchieve = achieve8100;
        }

        // Only a higher rank is reported: with achieves = 2 (300 reached), Score300 is skipped
        // while Score900 (rank 3) is sent.
        if (isAuthenticatedToGameCenter && achieves < SelectAchieve)
        {
			PlayGamesPlatform.Instance.ReportProgress (achievement, 1.0f, (bool success) => {
                Debug.Log("Achievement successfully");
                // Rank is saved only when the report succeeds, so a report that fails or never
                // completes is retried at the next game over.
                if (!success) return;
                achieves = SelectAchieve;
                PlayerPrefs.SetInt("achieves", achieves);
                PlayerPrefs.Save();
			});
        }
    }
}

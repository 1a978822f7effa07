/*
 * Drives the game-over panel. When the panel is enabled it shows the final score, reports it to
 * the leaderboard and triggers each score achievement whose threshold was reached. Its OK button
 * zeroes the score, raises the scene manager's GameReset flag for the next scene Update to act on,
 * and hides the panel. Its score button opens the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameOver : MonoBehaviour {

	Button btnContinue;
	Button btnOpenHScore;
	
	void Start () 
	{
		btnContinue = GameObject.Find ("btnOK").GetComponent<Button>();
		btnContinue.onClick.AddListener(() => {
            PSceneManagement._singelton.PlayerScore = 0;
            PSceneManagement._singelton.GameReset = true;
			// Hiding the panel lets OnEnable run again when the scene manager activates it at the
			// next game over.
			this.gameObject.SetActive(false);
		});
		
		btnOpenHScore = GameObject.Find ("btnScore").GetComponent<Button>();
		btnOpenHScore.onClick.AddListener(() => {
			LeaderboardScript.instance.ShowLeaderboard();
		});


	}
	
	void Update () 
	{
        // Refreshes the text only during the first second of every four-second cycle, for example
        // at Time.time 8.3 but not at 9.5.
        if (Time.time % 4 < 1 && PSceneManagement._singelton !=null)
        {
            GameObject.Find("txtScore").GetComponent<Text>().text = PSceneManagement._singelton.PlayerScore.ToString();
        }
   	}
   	
   	void OnEnable() 
    {
        if (LeaderboardScript.instance != null && PSceneManagement._singelton != null)
        {
            // The score is shown at once; Update's window alone would leave an old one for up to
            // three seconds.
            GameObject.Find("txtScore").GetComponent<Text>().text = PSceneManagement._singelton.PlayerScore.ToString();
            LeaderboardScript.instance.updateScore(PSceneManagement._singelton.PlayerScore);
            // The checks are independent, so a score of 950 triggers the 100, 300 and 900
            // achievements in turn, and LeaderboardScript skips ranks already saved.
            if (PSceneManagement._singelton.PlayerScore >= 100)
            {
                LeaderboardScript.instance.TriggerAchievement(LeaderboardScript.Achieve_Score100);
            }

            if (PSceneManagement._singelton.PlayerScore >= 300)
            {
                LeaderboardScript.instance.TriggerAchievement(LeaderboardScript.Achieve_Score300);
            }

            if (PSceneManagement._singelton.PlayerScore >= 900)
            {
                LeaderboardScript.instance.TriggerAchievement(LeaderboardScript.Achieve_Score900);
            }

            if (PSceneManagement._singelton.PlayerScore >= 2700)
            {
                LeaderboardScript.instance.TriggerAchievement(LeaderboardScript.Achieve_Score2700);
            }

            if (PSceneManagement._singelton.PlayerScore >= 8100)
            {
                LeaderboardScript.instance.TriggerAchievement(LeaderboardScript.Achieve_Score8100);
            }

        }
    }
    
    
}

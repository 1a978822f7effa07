/*
 * Shows the current score followed by " Pts" when enabled, then destroys its object one second
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hider : MonoBehaviour {


    void Start()
    {

    }

	void Update () 
	{
	}
	
	void OnEnable () 
	{
		GetComponent<Text> ().text =  PSceneManagement._singelton.PlayerScore.ToString()+" Pts";
		Destroy (this.gameObject, 1f);
	}
}

/*
 * Handles the player's 2D collisions: a collectable adds two parachutes and disappears, while any
 * other object either plays a scream or ends the game, depending on which of the player's own
 * colliders was hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMan : MonoBehaviour {
    public AudioClip sfx_scream;
    public AudioSource ASoundSource;
    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D other)
	{
        Debug.Log(other.contacts[0].otherCollider.ToString());
        if(other.gameObject.tag == "collectable")
        {
            PSceneManagement._singelton.Parachuts += 2;
            other.gameObject.SetActive(false);
        }
        
		// contacts[0].otherCollider is the player's own collider in this contact, so a hit on its
		// box collider only plays the scream, and a hit on any other player collider ends the
		// game.
		if(other.contacts[0].otherCollider is BoxCollider2D)
        {
            if(other.gameObject.tag==null || other.gameObject.tag!="collectable") ASoundSource.PlayOneShot(sfx_scream);
        }
        else
        {
        	if(other.gameObject.tag==null || other.gameObject.tag!="collectable") { 
	            Debug.Log("splash");	            
	            PSceneManagement._singelton.PlayerObj.SetActive(false);
                    			
	            // If the parachute was still open it is shown flying off, as in a manual drop, and
	            // Falling is set so the scene manager spins the body.
	            if(!PSceneManagement._singelton.Falling)
	            {
	            	GameObject Object_parachuteObj = Instantiate(PSceneManagement._singelton.LostParachut,new Vector3(PSceneManagement._singelton.PlayerParachut.transform.position.x,PSceneManagement._singelton.PlayerParachut.transform.position.y, 0),Quaternion.identity);
	            	Object_parachuteObj.SetActive(true);
	            	PSceneManagement._singelton.PlayerParachut.SetActive(false);
	            	Destroy(Object_parachuteObj, 5);
	            	PSceneManagement._singelton.Falling = true;
            	}
            	GameObject newsplashEffect = Instantiate (PSceneManagement._singelton.PlayerSplashEff,new Vector3 (PSceneManagement._singelton.PlayerObj.transform.position.x,PSceneManagement._singelton.PlayerObj.transform.position.y,0), Quaternion.identity);
            	newsplashEffect.SetActive (true);
            	Destroy(newsplashEffect, 1.5f);		            
        
		            
		            // Setting GameOver makes the scene manager open the game-over panel and
		            // disable the drop and raise buttons on its next Update.
		            PSceneManagement._singelton.GameOver = true;
        			
			}
        }
    }
}

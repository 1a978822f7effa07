/*
 * Moves the object sideways as the device tilts, keeping it within 10% to 90% of the camera's
 * width and stopping once the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSFX : MonoBehaviour {

    float minX;
    float maxX;
    // Use this for initialization
    void Start () {
        minX = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0, 0)).x;
        maxX = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0, 0)).x;
    }

    // Update is called once per frame
    void Update () {
        float moveHorizontal = Input.acceleration.x * 50 * Time.deltaTime;
        // Moves under 0.1 units in a frame are ignored; for example, a tilt of 0.05 at 30 fps
        // gives about 0.08.
        if ((moveHorizontal > 0.1f || moveHorizontal < -0.1f) && !PSceneManagement._singelton.GameOver)
        {
		if(transform.position.x > minX && moveHorizontal < 0)
            	{
                	transform.position = new Vector3(transform.position.x + moveHorizontal, transform.position.y, 0);
            	}

	        if(transform.position.x < maxX && moveHorizontal >0)
	        {
        		transform.position = new Vector3(transform.position.x + moveHorizontal, transform.position.y, 0);
        	}
        }
        
    }

}

/*
 * Raises a cloud from a random x between -5 and 5, adding the scene's fall speed to its own scroll
 * so clouds climb faster while the player drops.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cloud : MonoBehaviour {

	public bool leftArea;
	float PositionX, PositionY, Xspeed, offset;
	const float scrollSpeed = 2;
	// Use this for initialization
	void Start () {
		PositionY = transform.position.y;
		leftArea = false;
		offset = Random.Range (-5f, 5f);
		PositionX = offset;
		transform.position = new Vector3(offset, transform.position.y, transform.position.z);
		Xspeed = scrollSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		// Above y = 8 the cloud stops rising and sets leftArea, which the scene manager polls so
		// it can destroy the cloud.
		if(PositionY < 8)
		{
            if (PSceneManagement._singelton != null)
            {
                PositionY += (scrollSpeed + PSceneManagement._singelton.FallSpeed) * Time.deltaTime;
            }
            else
            {
                PositionY += scrollSpeed * Time.deltaTime;
            }
		}
		else
		{
			leftArea = true;
		}
		
		transform.position = new Vector3(PositionX, PositionY, transform.position.z);		
	}
}

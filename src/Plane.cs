/*
 * Flies a plane in from one side at a random speed of 2 to 6 while it rises with the scene's fall
 * speed. It flags leftArea at y = 5 so the scene manager removes it and scores it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Plane : MonoBehaviour {

	public bool OrientLeft;
	public bool leftArea;
	float PositionX, PositionY, Xspeed;
	const float scrollSpeed = 2;
	// Use this for initialization
	void Start () {
		PositionY = transform.position.y;
		leftArea = false;

		float start_X = 5;

		if(OrientLeft)
		{
			start_X = -5;
		}
		PositionX = start_X;
		transform.position = new Vector3(start_X, transform.position.y, transform.position.z);
		Xspeed = Random.Range(2f,6f);
	}
	
	// Update is called once per frame
	void Update () {
		if(PositionY < 5)
		{
            PositionY += (scrollSpeed + PSceneManagement._singelton.FallSpeed)*Time.deltaTime;
		}
		else
		{
			leftArea = true;
		}

			
		// A plane starting at x = -5 moves right and stops at 5; one starting at 5 moves left and
		// stops at -5.
		if(OrientLeft)
		{	//change X with translating
			if(PositionX < 5)
			{
				PositionX +=  Xspeed * Time.deltaTime;
			}
		}
		else
		{
			if(PositionX > -5)
			{
				PositionX -= Xspeed*Time.deltaTime;
			}
		}

		transform.position = new Vector3(PositionX, PositionY, transform.position.z);		
	}
}

using UnityEngine;

public class ParachutCollect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Rises a little faster than the planes, shown with the fall speed added.
        transform.Translate(0, (1 + PSceneManagement._singelton.FallSpeed) * Time.deltaTime, 0);
    }
}

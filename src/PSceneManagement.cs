/*
 * Runs the falling-player game loop and holds the state that the other scripts read through the
 * static _singelton. Each frame it spawns planes, clouds and parachute pickups on timers, and
 * collects planes and clouds that have flagged leftArea. It awards score for each plane passed
 * while the player is visible, and eases FallSpeed toward the target set by the drop and raise
 * buttons. Buttons only set flags, which Update consumes in the same frame. Game over and restart
 * run through the GameOver and GameReset flags, set by the player collision and the game-over
 * panel, and Reset restores the starting state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PSceneManagement : MonoBehaviour {

    public GameObject Plane_Left;
    public GameObject Plane_Right;
    public GameObject CloudNear;
    public GameObject CloudFar;

    public GameObject PlayerObj;
    public GameObject PlayerParachut;
    public GameObject PlayerCollection;
    public GameObject PlayerSplashEff;
	public GameObject Panel_GMOver;
	public GameObject Display_Score;
	public Text TextParachut;

    public GameObject LostParachut;
    public GameObject CollectParachut;


    /// <summary>
    /// Lowest plane spawn interval: Start sets 2.5 for difficulty 1 and 1.8 for difficulty 2, and
    /// any other value keeps 0.8.
    /// </summary>
    float Interval_planes_min = 0.8f;
    Button btnDrop;
    Button btnRaise;
    Button btnMenu;
    List<GameObject> Clouds;
    List<GameObject> Planes;
    List<GameObject> deadClouds;
    List<GameObject> deadPlanes;
    float SpawnTime_clouds, SpawnTime_planes;
    float Interval_clouds, Interval_planes;
    float SpawnTime_parachut;

	public int Parachuts;
	public bool Falling;
	public bool GameOver;
	bool RaiseParachut;
	bool DropParachut;
    Vector3 PlayerPosDefault;
    public bool GameReset;
    public long PlayerScore;
    public float FallSpeed = 1;
    public static PSceneManagement _singelton;

    /// <summary>
    /// Target fall speed, 1 with the parachute open and 5 after a drop; Update moves FallSpeed
    /// toward it gradually.
    /// </summary>
    private float SetFallSpeed = 1;

	// Use this for initialization
	void Start () {
        _singelton = this;

        int SwitchAudio = PlayerPrefs.GetInt("audio", 1);
        if (SwitchAudio< 1) {
            GameObject.Find("AudioSource").GetComponent<AudioSource>().mute = true;  
            GameObject.Find("audio_sfx").GetComponent<AudioSource>().mute = true;

        } else {
            GameObject.Find("AudioSource").GetComponent<AudioSource>().mute = false;
            GameObject.Find("audio_sfx").GetComponent<AudioSource>().mute = false;
        }



        PlayerPosDefault = PlayerObj.transform.position;

		btnDrop = GameObject.Find ("btnDrop").GetComponent<Button>();
		btnRaise = GameObject.Find ("btnRaise").GetComponent<Button>();
        btnMenu = GameObject.Find("btnMenu").GetComponent<Button>();

			btnDrop.onClick.AddListener(() => {
				DropParachut = true;
			});
			
			btnRaise.onClick.AddListener(() => {
				RaiseParachut = true;
			});

        btnMenu.onClick.AddListener(() => {
            SceneManager.LoadSceneAsync("StartScreen");
        });
		

        Clouds = new List<GameObject>(15);
		Planes = new List<GameObject>(20);
		deadClouds = new List<GameObject>(15);
		deadPlanes = new List<GameObject>(20);
		Parachuts = 2; //Starting Parachuts

		Falling = false;

        SpawnTime_clouds = 0;
		SpawnTime_planes = 0;
		Interval_clouds = 0.5f;
		Interval_planes = 3;

        // MinPlaneSpawn difficult level
        int Difficult = PlayerPrefs.GetInt("difficult", 1);
        if (Difficult == 1) { 
            Interval_planes_min = 2.5f;

        } else if (Difficult == 2) {
            Interval_planes_min = 1.8f;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Reset ();
        

    }

	void Reset()
	{
		Interval_planes = 3;
		Falling = false;
		Parachuts = 2;
        PlayerScore = 0;

        PlayerCollection.transform.eulerAngles = new Vector3(0,0,0);
        PlayerObj.transform.eulerAngles = new Vector3(0, 0, 0);

        SetFallSpeed =1;
		FallSpeed = 1;
        

		// Planes still in flight are destroyed after a one-second delay and dropped from the list,
		// while clouds are left to scroll away.
		foreach(GameObject plane in Planes)
		{
			Destroy (plane,1f);
		}
		Planes.Clear ();

		PlayerObj.SetActive (true);
		PlayerParachut.SetActive (true);
		PlayerObj.GetComponent<Collider2D>().enabled = true;
		PlayerObj.transform.position = new Vector3(PlayerCollection.transform.position.x, PlayerPosDefault.y, PlayerPosDefault.z);
		btnDrop.interactable =true;
		btnRaise.interactable =true;
		GameReset = false;
		GameOver = false;
	}

	// Update is called once per frame
	void Update () 
	{
		//Count up the timing
		SpawnTime_clouds += Time.deltaTime;
		SpawnTime_planes += Time.deltaTime;
		SpawnTime_parachut += Time.deltaTime;

        // Reset runs before the GameOver check, so in the frame the OK button is pressed GameOver
        // is already cleared and the buttons stay enabled.
        if(GameReset)
        {
        	Reset();
        }

		// The panel is activated every frame while GameOver holds, but its OnEnable runs only when
		// it turns from inactive to active, so the score is reported once per game over.
		if(GameOver)
		{
			Panel_GMOver.SetActive(true);
			btnDrop.interactable =false;
        	btnRaise.interactable =false;
        }
        	
        if(Time.time % 2 < 1)
		{
			TextParachut.text = Parachuts.ToString();
		}
		
		// Every 10 seconds a parachute pickup appears at (0, -5, 0); it is destroyed after 15
		// seconds if not collected.
		if(SpawnTime_parachut > 10)
        {
        	GameObject newParachutPick = Instantiate (CollectParachut,new Vector3 (0,-5,0), Quaternion.identity);
        	newParachutPick.SetActive (true);
        	Destroy(newParachutPick, 15);
        	SpawnTime_parachut = 0;
        }
		
		//Generate Planes at random horizontal
		if(SpawnTime_planes > Interval_planes)
        {
			GameObject new_plane = null;
            if(Random.Range(0,10) < 5)
            {
                new_plane = Instantiate (Plane_Left);
            }
            else
            {
                new_plane = Instantiate (Plane_Right);
            }

			new_plane.GetComponent<Collider2D>().enabled = false;
      		new_plane.GetComponent<Collider2D>().enabled = true;
            new_plane.SetActive(true);
            Planes.Add(new_plane);
            
            // Each spawn shortens the interval by 0.2 down to the minimum: on difficulty 1 it goes
            // from 3 to 2.8, then 2.6, then 2.5 and stays there.
            if(Interval_planes > Interval_planes_min)
            { 
                Interval_planes = Mathf.Max(Interval_planes - 0.2f, Interval_planes_min);
            }
		    SpawnTime_planes = 0;
        }
        
        // Finished planes are gathered into deadPlanes first, because removing items from Planes
        // while iterating over it would throw.
        foreach (GameObject _plane in Planes)
        {
            Plane _plane_script = _plane.GetComponent<Plane>();
            if(_plane_script.leftArea)
            {
                deadPlanes.Add(_plane);
            }
        }
        
        foreach (GameObject _deadPlane in deadPlanes)
        {
            Destroy(_deadPlane, 4);
            Planes.Remove(_deadPlane);
            // A plane passed while the player object is active scores the whole-number part of
            // FallSpeed: 1 at normal speed, up to 5 while falling, so 3.7 adds 3.
            if(PlayerObj.activeSelf)
            {
            	GameObject CanvasObject = GameObject.Find("Canvas");
            	PlayerScore += (long)FallSpeed;
            	GameObject _newScoreIndicator = Instantiate(Display_Score, Display_Score.transform.position, Quaternion.identity);
            	_newScoreIndicator.transform.parent = CanvasObject.transform;
            	_newScoreIndicator.SetActive(true);
            }
        }
        deadPlanes.Clear();

		//Generate Cloud
		if(SpawnTime_clouds > Interval_clouds)
        {
			GameObject new_cloud = null;
            if(Random.Range(0,10) < 5)
            {
                new_cloud = Instantiate (CloudNear);
            }
            else
            {
                new_cloud = Instantiate (CloudFar);
            }

            new_cloud.SetActive(true);
            Clouds.Add(new_cloud);
		    SpawnTime_clouds = 0;
        }
        
        foreach (GameObject _cloud in Clouds)
        {
            Cloud _cloud_script = _cloud.GetComponent<Cloud>();
            if(_cloud_script.leftArea)
            {
                deadClouds.Add(_cloud);
            }
        }
        
        foreach (GameObject _deadCloud in deadClouds)
        {
            Destroy(_deadCloud, 4);
            Clouds.Remove(_deadCloud);
        }
        deadClouds.Clear();

		//Player Falling Animation
		if(FallSpeed < SetFallSpeed)
		{
			FallSpeed = Mathf.Min(FallSpeed + (SetFallSpeed/10)* Time.deltaTime, SetFallSpeed);
		}
		else if(FallSpeed > SetFallSpeed)
		{
			FallSpeed = Mathf.Max(FallSpeed - (SetFallSpeed/2)* Time.deltaTime, SetFallSpeed);
		}

		//onDrop Falling Animation
		if(DropParachut && !Falling)
		{
			GameObject Object_parachuteObj = Instantiate(LostParachut,new Vector3(PlayerParachut.transform.position.x,PlayerParachut.transform.position.y, 0),Quaternion.identity);
			Object_parachuteObj.SetActive(true);
			PlayerParachut.SetActive(false);
			Falling = true;
			SetFallSpeed = 5;
			Destroy(Object_parachuteObj, 5);
		}
		// A press is used up in its frame, also when it does nothing.
		DropParachut = false;

		//Onclick Raise, if Parachut still have parachut then stop fall speed
		if(RaiseParachut && Falling)
		{
			if(Parachuts > 0)
			{
				PlayerParachut.SetActive(true);
				SetFallSpeed = 1f;
				Falling = false;
				Parachuts -- ;
			}
		}
		RaiseParachut = false;

		//Body Drop orientation rotation
		if(Falling)
		{
			PlayerCollection.transform.Rotate(0,0,30 * Time.deltaTime);
		}
		else
		{
			
			// eulerAngles.z reads back between 0 and 360, so a tilted body takes this branch and
			// turns back at 55 degrees per second until it is under 3.5, where it snaps upright.
			if(PlayerCollection.transform.rotation.eulerAngles.z > 0)
            {
				PlayerCollection.transform.Rotate(0,0,-55 * Time.deltaTime);
			}
			else if(PlayerCollection.transform.rotation.eulerAngles.z < 0)
            {
				PlayerCollection.transform.Rotate(0,0,55 * Time.deltaTime);
			}


			if(PlayerCollection.transform.rotation.eulerAngles.z < 3.5f && PlayerCollection.transform.rotation.eulerAngles.z > -3.5f)
			{
				PlayerCollection.transform.eulerAngles = new Vector3(0,0,0);
			}
		}
	}
}

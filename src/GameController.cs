/*
 * Runs the main menu and both combat scenes, choosing its behaviour from the loaded scene's name.
 * In a combat scene, Start reads the saved level to set the spawn, the countdown and the kill
 * target. Update counts down and compares kills with that target. enemyCount, CalculateScore and
 * PlayerDie take in kills, kill points and damage. The first of a clear, a death or a timeout sets
 * IsOver, scores through TimeScore, and starts MyMenues, which shows an end panel and then freezes
 * time. BtnClick sends each UI button name to whichever panel is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {
    public AudioClip DieSound;

	float timeLeft;
	public Text myTime;
	public GameObject[] levels;
	public GameObject[] menu;
	/// <summary>
	/// Set by the first of a timeout, a death or levelUp; every ending path checks it first, so a
	/// round ends and scores only once.
	/// </summary>
	bool IsOver;
	public Canvas hood;
	public GameObject[] health;
	public GameObject[] Panel;
	public GameObject GamePause;
	public GameObject[] PlayerPos;
	
	/// <summary>
	/// EnemyCount grows only through enemyCount and TargetEnemy comes from setLevels; Update clears
	/// the level on a frame where the two are equal.
	/// </summary>
	int EnemyCount;
	int TargetEnemy;
	bool iscompleted;
	public Transform player;
	public AudioClip ClickBtn;
    public Toggle sound;
	
	//Score Calculating
	int BodyScore;
	
	float Time_Score;
	
	float totalScore;
	public Text Score;
	
	public Text LevelTime;
	public Text OverTime;
	
	public Text levelscr;
	public Text overscr;
	
	public Text levelshoot;
	public Text overshoot;

    public Text Timeup;
    public GameObject Unity_ad;
    public GameObject ad_mob;

    private float milliSeconds;
	void Start () {		
		// The shop panel, menu[1], starts hidden, and the sound toggle mirrors the saved Sound
		// value.
		if(Application.loadedLevelName == "MainMenu")
		{
			menu[1].SetActive(false);
            if (PlayerPrefs.GetInt("Sound") == 1)
                sound.isOn = true;
            else
                sound.isOn = false;
		}
		if(Application.loadedLevelName == "CityScene" || Application.loadedLevelName == "MilitaryScene")
		{
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
	        setLevels();		
			health[0].SetActive(true);
            Timeup.enabled = false;
            hp = 100;
            IsOver = false;
		}
	}

    float hp = 100.0f;

    void Update () {
        if (Application.loadedLevelName == "CityScene" || Application.loadedLevelName == "MilitaryScene")
        {
            // The countdown stops once IsOver is set; a clear, a death or a timeout sets it, and
            // only the first of them ends the round.
            if (timeLeft > 0 && !IsOver)
            {
                timeLeft -= Time.deltaTime;
                myTime.text = timeLeft.ToString("0");

            }
            else if (timeLeft < 0 && !IsOver)
            {
                // Time runs out on the first frame the subtraction leaves timeLeft below zero; the
                // round then ends through end panel 1, as a death does.
                IsOver = true;
                myTime.text = "Time's UP";
                Timeup.enabled = true;
                StartCoroutine("MyMenues", 1);
                Advertisement.Show();
                // No time is left, so the time score is 0.
                TimeScore(0);
            }
        }
		
		if(Application.loadedLevelName == "CityScene" || Application.loadedLevelName == "MilitaryScene")
		{
			// Level clear fires once when kills reach the target; iscompleted blocks a second
			// levelUp on later frames, and IsOver a clear after a death or a timeout.
			if(TargetEnemy == EnemyCount && iscompleted == false && !IsOver)
			{
				if(iscompleted == true)
					return;
				else
					levelUp();
			}
			Score.text = BodyScore.ToString();
		}
	
		// Escape in build scene 0 opens Panel[2], the panel that the 'no' button hides again under
		// ExitPanel.
		if(Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevel == 0)
		{
			Panel[2].SetActive(true);
		}
	}
	
	public void enemyCount(int enemy)
	{
		EnemyCount = EnemyCount+enemy;
	}

    //This coding is to calculate the HP of the player....
    public void PlayerDie(float damage)
    {
        // Each 10 hp band shows its own health image once the others are hidden; 100 minus 2
        // gives 98 and keeps health[0].
        hp -= damage;
        // Images are reset only while hp stays above 0, so on death the last health image stays
        // shown and no band below matches.
        if (hp > 0)
            foreach (GameObject image in health)
                image.SetActive(false);
        // Example with 4 damage per hit: 100, 96, 92, then 88 falls in the 90 to 80 band, which
        // hides health[0] and shows health[1].
        if (hp <= 100 && hp > 90)
        {
            health[0].SetActive(true);
        }
        else if (hp <= 90 && hp > 80)
        {
            health[0].SetActive(false);
            health[1].SetActive(true);
        }
        else if (hp <= 80 && hp > 70)
        {
            health[1].SetActive(false);
            health[2].SetActive(true);
        }
        else if (hp <= 70 && hp > 60)
        {
            health[2].SetActive(false);
            health[3].SetActive(true);
        }
        else if (hp <= 60 && hp > 50)
        {
            health[3].SetActive(false);
            health[4].SetActive(true);
        }
        else if (hp <= 50 && hp > 40)
        {
            health[4].SetActive(false);
            health[5].SetActive(true);
        }
        else if (hp <= 40 && hp > 30)
        {
            health[5].SetActive(false);
            health[6].SetActive(true);
        }
        else if (hp <= 30 && hp > 20)
        {
            health[6].SetActive(false);
            health[7].SetActive(true);
        }
        else if (hp <= 20 && hp > 10)
        {
            health[7].SetActive(false);
            health[8].SetActive(true);
        }
        else if (hp <= 10 && hp > 0)
        {
            // From 10 hp down, the Sound object's SoundOFF runs, so its music stops before death.
            GameObject.Find("Sound").SendMessage("SoundOFF");
            health[8].SetActive(false);
            health[9].SetActive(true);
        }

        // Death comes at hp 0 or below.
        if (hp <= 0 && !IsOver)
        {
            GameObject.Find("Sound").SendMessage("SoundOFF");
            if (PlayerPrefs.GetInt("Sound") == 1)
                AudioSource.PlayClipAtPoint(DieSound, transform.position);
            IsOver = true;
            // A death still scores the seconds left, just as a clear does.
            TimeScore(timeLeft);
            StartCoroutine("MyMenues", 1);
            Advertisement.Show();
        }
    }

    //This Coding is depends for the press of each Buttons
	public void BtnClick(string name)
	{
		// GameObject.Find only finds active objects, so the branch that a name like Menu or Replay
		// takes depends on which panel is active at the moment.
		if (GameObject.Find("Hood") && name == "Pause")
		{
			Click();
			GameObject.Find("Sound").SendMessage("SoundOFF");
            // PauseMenu shows the pause panel and freezes time one second later; the HUD canvas is
            // hidden meanwhile.
            StartCoroutine("PauseMenu");
			hood.enabled = false;
		}
		
		
		//This buttons are called from the menu scene.....
		
		if(GameObject.Find("MainMenu"))
		{
			if(name == "Play")
			{
				Click();
                Application.LoadLevel(1);
			}
			else if(name == "Shop")
			{
				// Shop and Menu swap menu[0] and menu[1], so only one of the two is active at a
				// time.
				Click();
				menu[1].SetActive(true);
				menu[0].SetActive(false);
			}
			else if(name == "Rate")
			{
				Click();
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.enemy.fight.fury");
			}
			else if(name == "More")
			{
				Click();
				Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
			}
		}
		
		if(GameObject.Find ("Shop") && name == "Menu")
		{
			Click();
			menu[0].SetActive(true);
			menu[1].SetActive(false);
		}
		
		if(GameObject.Find("SceneSelection") && name == "Menu")
		{
			Click();
			Application.LoadLevel(0);
		}
		
		if(GameObject.Find("LevelSelection"))
		{
			if(name == "Back")
			{
				Click();
				Application.LoadLevel(1);
			}
			else if(name == "Menu")
			{
				Click();
				Application.LoadLevel(0);
			}
		}


		if (GameObject.Find("PausePanel"))
		{
			if (name == "Replay")
			{
				// Time scale is restored before every scene load here, because MyMenues and
				// PauseMenu leave it at 0 and the value carries into the next scene.
				Time.timeScale = 1;
				Click();
				// Replay reloads by name; any scene other than CityScene reloads MilitaryScene.
				if (Application.loadedLevelName == "CityScene")
				    Application.LoadLevel("CityScene");
				else
					Application.LoadLevel("MilitaryScene");
			}
			else if (name == "Resume")
			{
				Time.timeScale = 1;
				Click();
				GameObject.Find("Sound").SendMessage("SoundON");
				hood.enabled = true;
				GamePause.SetActive(false);
			}
			else if (name == "Menu")
			{
				Time.timeScale = 1;
				Click();
				Application.LoadLevel(0);
			}
		}
		
		if(GameObject.Find("LevelUpPanel"))
		{
			if(name == "Next")
			{
				Time.timeScale = 1;
				Click();
				// Next raises the saved Level_ by one and loads build scene 2, where setLevels
				// reads the new number.
				PlayerPrefs.SetInt("Level_",PlayerPrefs.GetInt("Level_")+1);
				Application.LoadLevel(2);
			}
			else if(name == "Menu")
			{
				Time.timeScale = 1;
				Click();
				Application.LoadLevel(0);
			}
			else if(name == "Replay")
			{
				Time.timeScale = 1;
				Click();
				if (Application.loadedLevelName == "CityScene")
					Application.LoadLevel("CityScene");
				else
					Application.LoadLevel("MilitaryScene");
			}
		}
		
		if(GameObject.Find("GameOverPanel"))
		{
			if(name == "Replay")
			{
			    Time.timeScale = 1;
				Click();
                if (Application.loadedLevelName == "CityScene")
                    Application.LoadLevel("CityScene");
                else
                    Application.LoadLevel("MilitaryScene");
			}
			else if(name == "Menu")
			{
				Time.timeScale = 1;
				Click();
				Application.LoadLevel(0);
			}
		}
		
		if (GameObject.Find("ExitPanel"))
		{
			if (name == "yes")
			{
				Click();
				Application.Quit();
			}
			else if (name == "no")
			{
				Click();
				Panel[2].SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Reads the saved Level_ (1 to 10) to set the spawn point, the countdown, the kill target and
	/// levels[Level_ - 1]; Scene 1 is the city. Example: Level_ 6 in Scene 2 spawns at PlayerPos[1]
	/// with 120 seconds and a target of 10. A Level_ outside 1 to 10 matches no branch, so timeLeft
	/// and TargetEnemy stay 0.
	/// </summary>
	public void setLevels()
	{
		
	//These coding is constrain the conditions depends on selected level...
		if(PlayerPrefs.GetInt("Level_") == 1)
		{
			player.transform.position = new Vector3(PlayerPos[0].transform.position.x, PlayerPos[0].transform.position.y, PlayerPos[0].transform.position.z);
			timeLeft = 90.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 4; //for city scene
			else
				TargetEnemy = 4; // for military scene
			
            levels[0].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 2)
		{
			player.transform.position = new Vector3(PlayerPos[0].transform.position.x, PlayerPos[0].transform.position.y, PlayerPos[0].transform.position.z);
			timeLeft = 90.0f;
			TargetEnemy = 5;
			levels[1].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 3)
		{
			player.transform.position = new Vector3(PlayerPos[0].transform.position.x, PlayerPos[0].transform.position.y, PlayerPos[0].transform.position.z);
			timeLeft = 90.0f;
			TargetEnemy = 6;
			levels[2].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 4)
		{
			player.transform.position = new Vector3(PlayerPos[0].transform.position.x, PlayerPos[0].transform.position.y, PlayerPos[0].transform.position.z);
			timeLeft = 90.0f;
			TargetEnemy = 7;
			levels[3].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 5)
		{
			player.transform.position = new Vector3(PlayerPos[0].transform.position.x, PlayerPos[0].transform.position.y, PlayerPos[0].transform.position.z);
			timeLeft = 120.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 7; //for city scene
			else
				TargetEnemy = 9; // for military scene
				
		    levels[4].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 6)
		{
			player.transform.position = new Vector3(PlayerPos[1].transform.position.x, PlayerPos[1].transform.position.y, PlayerPos[1].transform.position.z);
			timeLeft = 120.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 8;
			else
				TargetEnemy = 10;
		    levels[5].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 7)
		{
			player.transform.position = new Vector3(PlayerPos[1].transform.position.x, PlayerPos[1].transform.position.y, PlayerPos[1].transform.position.z);
			timeLeft = 120.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 8;
			else
				TargetEnemy = 11;
		    levels[6].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 8)
		{
			player.transform.position = new Vector3(PlayerPos[1].transform.position.x, PlayerPos[1].transform.position.y, PlayerPos[1].transform.position.z);
			timeLeft = 150.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 9;
			else
				TargetEnemy = 11;
		    levels[7].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 9)
		{
			player.transform.position = new Vector3(PlayerPos[1].transform.position.x, PlayerPos[1].transform.position.y, PlayerPos[1].transform.position.z);
			timeLeft = 150.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 11;
			else
				TargetEnemy = 12;
		    levels[8].SetActive(true);
		}
		else if(PlayerPrefs.GetInt("Level_") == 10)
		{
			player.transform.position = new Vector3(PlayerPos[1].transform.position.x, PlayerPos[1].transform.position.y, PlayerPos[1].transform.position.z);
			timeLeft = 150.0f;
			
			if (PlayerPrefs.GetInt("Scene") == 1)
				TargetEnemy = 12;
			else
				TargetEnemy = 12;
		    levels[9].SetActive(true);
		}		
	}
	
	/// <summary>
	/// Ends the round as a clear with end panel 0 and a time score. The key
	/// Scene_&lt;n&gt;_Level_Complete_ rises by one only when it is exactly one above the played
	/// level: at 3, clearing level 2 makes it 4, while clearing level 1 or 3 leaves it at 3.
	/// </summary>
	public void levelUp()
	{
		iscompleted = true;
		IsOver = true;
		StartCoroutine("MyMenues",0);
        Advertisement.Show();
		TimeScore(timeLeft);
		if(Application.loadedLevelName == "CityScene" || Application.loadedLevelName == "MilitaryScene")
		{
			if(PlayerPrefs.GetInt("Level_") < PlayerPrefs.GetInt("Scene_"+PlayerPrefs.GetInt("Scene")+"_Level_Complete_") )
			{
				if(PlayerPrefs.GetInt("Scene_"+PlayerPrefs.GetInt("Scene")+"_Level_Complete_") - PlayerPrefs.GetInt("Level_") == 1)
				{
					PlayerPrefs.SetInt("Scene_"+PlayerPrefs.GetInt("Scene")+"_Level_Complete_",
				                   PlayerPrefs.GetInt("Scene_"+PlayerPrefs.GetInt("Scene")+"_Level_Complete_")+1); 
				}
			}
		}
	}

    //Load menues delay time
	IEnumerator MyMenues(int index)
	{
		// Waits 2 seconds with the music off, hides the HUD, shows Panel[index], and after 1 more
		// second freezes time if an end panel is active. WaitForSeconds follows scaled time, so
		// the freeze has to come after both waits.
		if(Application.loadedLevelName == "CityScene" || Application.loadedLevelName == "MilitaryScene" || Application.loadedLevelName == "MainMenu")
		{
			GameObject.Find("Sound").SendMessage("SoundOFF");
		    yield return new WaitForSeconds(2f);
		    hood.enabled = false;
		    Panel[index].SetActive(true);
		    yield return new WaitForSeconds(1f);
		}
		if( GameObject.Find("GameOverPanel") || GameObject.Find("LevelUpPanel") )
		{
		    Time.timeScale = 0;
			GameObject.Find("Sound").SendMessage("SoundOFF");
		}
	}

    //Pause menu delay time
	IEnumerator PauseMenu()
	{
		GamePause.SetActive(true);
        // The ad object is optional; when it is unassigned no interstitial is shown.
        if (ad_mob)
        {
            Debug.Log("pauseInterstitial");
            ad_mob.GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
        }
	    yield return new WaitForSeconds(1f);
	    // Time is frozen only after the wait, since a scaled WaitForSeconds would not finish with
	    // a time scale of 0.
	    Time.timeScale = 0;
	}

    //Calculate the number of time and kills scores
	public void CalculateScore(int score)
	{
		// Kill points add up over the round and show live in Score through Update.
		BodyScore = BodyScore+score;
	}
	
	public void TimeScore(float time)
	{
		// Example: 300 kill points with 45.3 seconds left give a time score of 453 and a total of
		// 753, both shown on the level-up and game-over texts.
		Time_Score = time*10;
		totalScore = BodyScore+Time_Score;
		
		OverTime.text = Time_Score.ToString("0");
		LevelTime.text = Time_Score.ToString("0");
		
		levelscr.text = totalScore.ToString("0");
		overscr.text = totalScore.ToString("0");
		
		levelshoot.text = BodyScore.ToString();
		overshoot.text = BodyScore.ToString();
		
		// The saved Totalscore keeps a running sum over rounds; the IsOver guards mean it is added
		// to once per round.
		PlayerPrefs.SetFloat("Totalscore",totalScore+PlayerPrefs.GetFloat("Totalscore"));
	}

    //Sound coding....
	void Click()
	{
		if(PlayerPrefs.GetInt("Sound") == 1)
			AudioSource.PlayClipAtPoint(ClickBtn, transform.position);
	}
	public void ToggleSound()
	{
		if(sound.isOn)
			PlayerPrefs.SetInt("Sound", 1);
		else
		{
			// The click plays before Sound becomes 0, since Click checks that value; turning sound
			// on plays no click.
			Click();
			PlayerPrefs.SetInt("Sound", 0);
		}
	}
}

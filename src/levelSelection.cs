/*
 * Handles level-select buttons and level loading. The object persists across scene loads and keeps
 * a reference to the "Admob" object's ad script. Progress is stored in PlayerPrefs per "Scene"
 * value. A button is usable only if its numeric name is below that scene's completion counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelSelection : MonoBehaviour
{
    Button levelButton;
    int LevelNumber;
    public AudioClip ClickBtn;
    GoogleMobileAdsDemoScript admobscript;
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // This assumes a GameObject named "Admob" exists when Awake runs.
        admobscript = GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>();
		if (PlayerPrefs.GetInt ("Level_") == 0) 
        {
            PlayerPrefs.SetInt("Level_", 1);
		}
        // The completion counter defaults to 2, which makes level 1 usable (1 < 2) when no
        // progress has been saved.
        if (PlayerPrefs.GetInt("Scene_"+PlayerPrefs.GetInt("Scene")+"_Level_Complete_") == 0)
        {
            PlayerPrefs.SetInt("Scene_" + PlayerPrefs.GetInt("Scene") + "_Level_Complete_", 2);
        }

      if (Application.loadedLevelName == "LevelSelection" || Application.loadedLevelName == "LevelSelection2")
		{
            if (gameObject.GetComponent<Button>())
			{
                levelButton = GetComponent<Button>();
				// The button's name must be an integer, because int.Parse throws on anything else.
				LevelNumber = int.Parse (levelButton.name);
            }
		} 
    }
    void Start()
    {
		 if(levelButton)
           {
            // For example, with a counter of 4, buttons 1 to 3 are interactable and button 4 is
            // not.
            if (LevelNumber < PlayerPrefs.GetInt("Scene_" + PlayerPrefs.GetInt("Scene") + "_Level_Complete_"))
               {
                levelButton.interactable = true;
               }
               else
               {
                   levelButton.interactable = false;
               }
           }
    
    }
    void Update()
    {
      
    }
    public void Selectlevel(int level)
    {
        Click();
        PlayerPrefs.SetInt("Level_",level);
        Debug.Log(level);
        // Only Scene values 1 and 2 show an interstitial and load a loading scene. Any other value
        // just stores the level.
        if (PlayerPrefs.GetInt("Scene") == 1)
        {
            admobscript.ShowInterstitial();
            Application.LoadLevel("LoadingScene 4");

        }
        else if (PlayerPrefs.GetInt("Scene") == 2)
        {
            admobscript.ShowInterstitial();
            Application.LoadLevel("LoadingScene 5");
        }
    }
    private void Click()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioSource.PlayClipAtPoint(ClickBtn, transform.position);
        }
    }
}

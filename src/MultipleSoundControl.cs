/*
 * Plays music on this object's AudioSource, an intro clip once and then a second clip on loop,
 * following the saved Sound setting and a toggle used on build scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultipleSoundControl : MonoBehaviour {
	private AudioSource Asource;
	public AudioClip[] Sounds;

    public Toggle sounds;
	// Use this for initialization
	void Awake () {
		Asource = GetComponent<AudioSource>();
		// Awake runs before OnEnable writes the first launch's default, so an unset Sound reads as on.
		if(PlayerPrefs.GetInt("Sound", 1) == 1)
		{
            if (Application.loadedLevel == 0)
                sounds.isOn = true;
			StartCoroutine("StartSound");
		}
		else
		{
            if (Application.loadedLevel == 0)
                sounds.isOn = false;
		}
	}

    void OnEnable()
    {
        // Runs only while Soundfirst is 0, so Sound is forced on once, on the first launch, and
        // later choices are kept.
        if (PlayerPrefs.GetInt("Soundfirst") == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            PlayerPrefs.SetInt("Soundfirst", 1);
        }      
    }
	
	void Start () {
	
	}
	
	void Update () {		
	}

    public void ToggleSound()
    {
        // Turning sound on goes straight to the looping clip through Wait; turning it off also
        // stops the intro coroutine, so that coroutine cannot start the loop later.
        if(sounds.isOn)
        {
            StartCoroutine("Wait");
            PlayerPrefs.SetInt("Sound", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            StopCoroutine("StartSound");
            Asource.Pause();
        }
    }

	IEnumerator StartSound()
	{
		Asource.clip = Sounds[0];
		Asource.Play();
		yield return new WaitForSeconds(audio.clip.length);
		Asource.clip = Sounds[1];
		Asource.Play();
		Asource.loop = true;
	}
	
	IEnumerator Wait()
	{
		Asource.clip = Sounds[1];
		Asource.Play();
		Asource.loop = true;
	    yield return new WaitForSeconds(0.0f);
	}
}

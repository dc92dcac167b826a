using UnityEngine;

/// <summary>
/// Receives SoundON and SoundOFF by SendMessage on the object named "Sound".
/// </summary>
public class SoundControl : MonoBehaviour {
	bool StopMusic;
	AudioSource audio;
	// Use this for initialization
	void Awake () {
		audio = gameObject.GetComponent<AudioSource>();
		// A Sound value other than 0 or 1 leaves the source as set in the scene.
		if(PlayerPrefs.GetInt("Sound") == 0)
		{
			SoundOFF();
		}
		else if(PlayerPrefs.GetInt("Sound") == 1)
		{
			SoundON();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void SoundON()
	{
		audio.enabled = true;
		audio.Play();
	}
	void SoundOFF()
	{
		audio.enabled = false;
		audio.Stop();
	}
}

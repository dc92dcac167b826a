/*
 * Pages through the Scene panels one at a time with next and prev buttons, where index is the
 * shown panel, and loads the level for that panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour {
	public GameObject[] Scene;
	public Button next;
	public Button prev;
	
	int index;
	
	public AudioClip ClickBtn;
	// Use this for initialization
	void Start () {
		index = 0;
		Scene[index].SetActive(true);
		prev.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void nextBtn()
	{
		Click();
		// At the last panel, next only turns its own button off, so the index never passes
		// Scene.Length - 1.
		if(index >= 0 && index < Scene.Length-1)
		{
			index++;
			Scene[index-1].SetActive(false);
			Scene[index].SetActive(true);
			prev.enabled = true;
		}
		else if(index == Scene.Length-1)
		{
			next.enabled = false;
		}
	}
	public void prevBtn()
	{
		Click();
		if(index > 0 && index <= Scene.Length-1)
		{
			next.enabled = true;
			Scene[index-1].SetActive(true);
			Scene[index].SetActive(false);
			index--;
		}
		else if(index == 0)
		{
			prev.enabled = false;
		}
	}
	/// <summary>
	/// Index 0 saves Scene 1 and loads build scene 2, index 1 saves Scene 2 and loads build scene
	/// 3; other indexes do nothing.
	/// </summary>
	public void SelectScene()
	{
		if(index == 0)
		{
			Click();
			PlayerPrefs.SetInt("Scene",1);
			Application.LoadLevel(2);
		}
		else if(index == 1)
		{
			Click();
			PlayerPrefs.SetInt("Scene",2);
			Application.LoadLevel(3);
		}
	}
	
	void Click()
	{
		if(PlayerPrefs.GetInt("Sound") == 1)
			AudioSource.PlayClipAtPoint(ClickBtn, transform.position);
	}
}

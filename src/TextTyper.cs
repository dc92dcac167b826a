/*
 * On start, waits 1.9 seconds, then activates the images in array order, letterPause seconds
 * apart.
 */
using UnityEngine;
using System.Collections;

public class TextTyper : MonoBehaviour
{
	
	public GameObject[] images;
	public float letterPause = 0.1f;
	
	void Start ()
	{
		SetObjectiveText();
	}
	
	IEnumerator TypeText ()
	{
        yield return new WaitForSeconds(1.9f);
		
		for(int i=0; i<images.Length; i++)
		{
		    images[i].SetActive(true);
			yield return new WaitForSeconds (letterPause);
		}
	}
	void OnEnable()
	{
	}
	
	public void SetObjectiveText() {
		StartCoroutine("TypeText");
    }
}

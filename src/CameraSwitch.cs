/*
 * Cycles through the objects array so that exactly one object is active at a time, and shows the
 * active object's name in the Text label; it starts from index 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraSwitch : MonoBehaviour {
    public GameObject[] objects;
    private int currentActiveObject;
    public Text text;
    void OnEnable()
    {
        text.text = objects[currentActiveObject].name;
    }
    public void NextCamera() 
    {
        // The index wraps around: with 3 objects, going from index 2 gives 0.
        int nextActiveObject = currentActiveObject + 1 >= objects.Length ? 0 : currentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }
        currentActiveObject = nextActiveObject;
        text.text = objects[currentActiveObject].name;
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler 
{
    // The button to trigger the function.
    public void OnPointerClick(PointerEventData data) 
    {
        // Any click reloads the current scene by name.
        Application.LoadLevelAsync (Application.loadedLevelName);
    }

    void Update()
    {
    }

}

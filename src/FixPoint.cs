using UnityEngine;
using System.Collections;

/// <summary>
/// Stationary guard: stays idle looking around until InputControl.isFire is set, then turns to the
/// player and fires.
/// </summary>
public class FixPoint : MonoBehaviour
{
    private NavMeshAgent nav;
	private Transform player;
    private Transform targetobj;
	public Transform myTransform; //current transform data of this enemy
	public float moveSpeed = 3.0f; //speed of the enemy
	public int rotationSpeed = 120; //Speed of the rotation towards the target
	public float range = 100.0f; //The max. distance to follow the player
	public float range2 = 100.0f; //The min. distance to follow the player
    bool isstop;
    public GameObject canon;
    public AudioClip EnemyFire;
    // Use this for initialization
    void Start () {		
		player = GameObject.FindWithTag("Player").transform; //The transform of the player
        isstop = true;
        myTransform = gameObject.transform; // get the transform of this gameobject
        canon.SetActive(false);
    }
    void Update()
    {
        // Only an object named exactly "SoldierNPC" reacts; renaming it in the scene silences this
        // guard.
        if (isstop == true && gameObject.name == "SoldierNPC")
        {
            transform.GetChild(2).animation.Play("Looking_Around");

            if (InputControl.isFire == true)
            {
                myTransform.LookAt(player);
                StartCoroutine("WaitFire");
            }          
        }       
    }
    /// <summary>
    /// isstop is cleared first so Update cannot start another volley during the 3 second wait.
    /// </summary>
    IEnumerator WaitFire()
    {
        isstop = false;
        canon.SetActive(true);
        transform.GetChild(2).animation.Play("Shot_Rifle");
        if (PlayerPrefs.GetInt("Sound") == 1)
            AudioSource.PlayClipAtPoint(EnemyFire, transform.position);
        // Each volley costs the player 2 hp through GameController.PlayerDie on the object named
        // "GameManager".
        GameObject.Find("GameManager").SendMessage("PlayerDie", 2.0f);
        yield return new WaitForSeconds(3f);
        canon.SetActive(false);
        Debug.Log("Look1");
        isstop = true; 
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Patrolling enemy: walks a loop of Points and fires at the player when it reaches a point while
/// InputControl.isFire is set.
/// </summary>
public class WayPoint : MonoBehaviour
{
    private NavMeshAgent nav;
    float next;
    private Transform player;
    private Transform targetobj;
    public float stop;
    public Transform myTransform; //current transform data of this enemy
    public float moveSpeed = 3.0f; //speed of the enemy
    public int rotationSpeed = 120; //Speed of the rotation towards the target
    public float range = 100.0f; //The max. distance to follow the player
    public float range2 = 100.0f; //The min. distance to follow the player
    public GameObject[] Points;
    public GameObject currentPoint;
    int index;
    bool isrun;
    bool On;
    public GameObject canon;
    public AudioClip EnemyFire;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player").transform; //The transform of the player
        isrun = true;
        On = false;
        myTransform = gameObject.transform; // get the transform of this gameobject
        index = 0; // sett the point index to 0;
        canon.SetActive(false);
        currentPoint = Points[index]; // set the currentpoint by index.
        targetobj = currentPoint.transform; // set the target by currentpoint transform
        // Each patroller resets the shared fire flag on start, so enemies begin calm.
        InputControl.isFire = false;
    }
    void Update()
    {
        if (isrun == true)
        {
            float distance = Vector3.Distance(myTransform.position, targetobj.position);
            // This branch needs range2 at least range; with both at 100 only a distance of exactly
            // 100 turns without moving.
            if (distance <= range2 && distance >= range)
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(targetobj.position - myTransform.position), rotationSpeed * Time.deltaTime);
                Debug.Log("distance");
            }
            else if (distance <= range && distance > stop && InputControl.isFire == false)
            {
                transform.GetChild(2).animation.Play("Walk");
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(targetobj.position - myTransform.position), rotationSpeed * Time.deltaTime);
                myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime;
            }
            else if (distance <= range && distance > stop && InputControl.isFire == true)
            {
                transform.GetChild(2).animation.Play("Run_Rifle");
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(targetobj.position - myTransform.position), rotationSpeed * Time.deltaTime);
                // Alerted enemies run at a fixed 5 units per second, ignoring moveSpeed.
                myTransform.position += myTransform.forward * 5f * Time.deltaTime;
            }
            else if (distance <= stop)
            {
                // Index wraps to 0 after the last point, so patrol loops forever.
                if (index >= Points.Length - 1)
                {
                    wait();
                    myTransform.LookAt(player);
                    index = 0;
                }
                else
                {
                    wait();
                    myTransform.LookAt(player);
                    index++;
                }
                currentPoint = Points[index];
                targetobj = currentPoint.transform;
            }
        }
    }

    public void wait()
    {
        if (InputControl.isFire == true)
        {
            Debug.Log("fire");
            On = true;
            StopCoroutine("SoundWait");
            Sound();
            StartCoroutine("WaitFire");
        }
    }
    public void Sound()
    {
        // SoundWait calls back here, so once On is set the fire clip repeats every 2 seconds for
        // good; each new shot in wait() restarts that one loop.
        if (On == true)
        {
            StartCoroutine("SoundWait");
        }
    }
    IEnumerator SoundWait()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
            AudioSource.PlayClipAtPoint(EnemyFire, transform.position);
        yield return new WaitForSeconds(2f);
        Sound();
    }

    /// <summary>
    /// isrun stays false for non-SoldierNPC objects, so they stop patrolling for good after their
    /// first shot.
    /// </summary>
    IEnumerator WaitFire()
    {
        isrun = false;
        if (gameObject.name == "SoldierNPC")
        {
            canon.SetActive(true);
            transform.GetChild(2).animation.Play("Shot_Rifle");
            // The hit lands 10 seconds after the shot animation and costs 4 hp.
            yield return new WaitForSeconds(10f);
            GameObject.Find("GameManager").SendMessage("PlayerDie", 4.0f);
            canon.SetActive(false);
            isrun = true;
        }
    }
}

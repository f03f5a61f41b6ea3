/*
 * Controls a level checkpoint gate. When the Player enters, it is stopped and the camera moves to
 * the next view. When the Player leaves, progress is saved to PlayerPrefs: index 9 loads the next
 * level or the menu, and any other index returns control and fades in a block. Meanwhile an arrow
 * child slides back and forth between two points.
 */
using UnityEngine;

public class Effector : MonoBehaviour
{

    public int checkPointIndex;
    public bool isActive;
    public float speed;

    Transform point1;
    Transform point2;
    Transform arrow;
    int direction;

    GameObject block;
    GameObject effector;

    GameObject player;
    // Use this for initialization
    void Start()
    {
        arrow = this.transform.Find("Arrow");
        point1 = this.transform.Find("Point1");
        point2 = this.transform.Find("Point2");
        effector = this.transform.Find("Effector").gameObject;
        block = this.transform.Find("Block").gameObject;

        block.SetActive(false);
        effector.GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "Player")
        {
            // Input stays off until the player leaves the trigger, and the animator is held in a
            // grounded state with speed 1 meanwhile.
            other.gameObject.GetComponent<PlayerController>().enabled = false;

            player = other.gameObject;
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            player.GetComponent<Animator>().SetBool("Fall", false);
            player.GetComponent<Animator>().SetFloat("speed", 1.0f);
            player.GetComponent<Animator>().SetBool("Ground", true);

            // Camera index runs one ahead of the checkpoint: checkpoint 3 sets camera index 4.
            Camera.main.GetComponent<SmoothCamera2D>().positionIndex = checkPointIndex + 1;
        }


    }
    void OnTriggerExit2D(Collider2D other)
    {
        // Only the player leaving counts as passing the checkpoint.
        if (other.gameObject.name != "Player")
        {
            return;
        }

        // The scene name is split on lowercase 'l': "Level3" gives "Leve" and "3", so currentLevel
        // is 3.
        int currentLevel = int.Parse(Application.loadedLevelName.Split('l')[1]);

        // Global part number, ten per level: level 3, checkpoint 4 gives (3-1)*10+4+1 = 25.
        PlayerPrefs.SetInt("LastSubmittedPart", (((currentLevel - 1) * 10) + checkPointIndex) + 1);
        Debug.Log("Submitted: " + PlayerPrefs.GetInt("LastSubmittedPart"));

        if (checkPointIndex == 9)
        {
            int currentLevelIndex = int.Parse(Application.loadedLevelName.Split('l')[1]);


            // Stores the level number only when it is higher than the one already saved.
            if (currentLevelIndex > PlayerPrefs.GetInt("LastSubmittedSet"))
            {
                PlayerPrefs.SetInt("LastSubmittedSet", currentLevelIndex);
            }

            // Levels 1 to 5 continue to the next level with the checkpoint reset to 0. Finishing
            // level 6 returns to the menu.
            if (currentLevelIndex < 6)
            {
                PlayerPrefs.SetInt("CheckPointIndex", 0);
                Application.LoadLevel("Level" + (currentLevelIndex + 1));
            }
            else
            {
                Application.LoadLevel("Menu");
            }

        }
        else
        {
            if (other.gameObject.name == "Player")
            {
                other.gameObject.GetComponent<PlayerController>().enabled = true;
                isActive = true;
            }

            // The saved checkpoint only moves forward, so passing an earlier checkpoint again does
            // not lower it.
            if (other.gameObject.name == "Player" && PlayerPrefs.GetInt("CheckPointIndex") < (checkPointIndex + 1))
            {
                PlayerPrefs.SetInt("CheckPointIndex", checkPointIndex + 1);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Runs once, because the shown block makes activeSelf true. The block starts fully
        // transparent so FadeInOutScript can fade it in.
        if (isActive && !block.activeSelf)
        {
            block.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            block.gameObject.SetActive(true);
            block.gameObject.AddComponent<FadeInOutScript>().StartFade(1, 1);
            arrow.gameObject.SetActive(false);
        }

        // direction starts at 0, so the arrow heads to Point1 first. MoveTowards lands exactly on
        // the target, which lets the zero-distance test succeed.
        if (direction == 0)
        {
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, point1.position, Time.deltaTime * speed);
            if (Vector3.Distance(arrow.transform.position, point1.position) == 0)
            {
                direction = 1;
            }
        }
        else
        {
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, point2.position, Time.deltaTime * speed);
            if (Vector3.Distance(arrow.transform.position, point2.position) == 0)
            {
                direction = 0;
            }
        }


    }
}

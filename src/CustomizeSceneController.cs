/*
 * Drives the character customize screen. Each panel of option buttons edits one field of
 * BodyParts.playerProperties and applies the matching sprite through a BodyParts Change method.
 * Panel order sets the option type (0 head, 1 hair or hat, 2 eyes and mouth, 3 shoes, 4 body, 5
 * skin color), and a button's child index is the value stored. The selected button in a panel is
 * marked by making it non-interactable, both on click and in TabInits, which BodyParts calls after
 * loading. Tabs and panels are paired by child index, with one panel shown at a time.
 */
using UnityEngine;
using UnityEngine.UI;


public class CustomizeSceneController : MonoBehaviour
{
    /// <summary>
    /// This is the same object BodyParts saves on destroy, so edits made here are what gets
    /// written.
    /// </summary>
    public BodyParts bodyParts;
    public Transform tabs;
    public int activeTabIndex;
    public Transform panels;

    void Awake()
    {
        Init();
    }
    void Init()
    {
        for (int i = 0; i < panels.childCount; i++)
        {
            // Buttons sit under each panel's first child, not directly under the panel. TabInits
            // relies on the same layout.
            Transform currentPanel = panels.GetChild(i).GetChild(0);

            for (int j = 0; j < currentPanel.childCount; j++)
            {
                Button btn = currentPanel.GetChild(j).GetComponent<Button>();

                // Passing i and j through a method gives each listener its own copies. A lambda
                // capturing the for-loop variables directly would share them, and every button
                // would see the final values.
                AddClickEvent(btn, i, j);
            }
        }

    }

    void AddClickEvent(Button b, int type, int index)
    {
        b.onClick.AddListener(() => {

            ClickEvent(b, type, index);
        });
    }

    void ClickEvent(Button b, int type, int index)
    {
        // Marks the clicked button as the selection by disabling it and re-enabling all of its
        // siblings.
        for (int i = 0; i < b.transform.parent.childCount; i++)
        {
            if (b.transform.parent.GetChild(i).gameObject == b.gameObject)
            {
                b.transform.parent.GetChild(i).GetComponent<Button>().interactable = false;
            }
            else
            {
                b.transform.parent.GetChild(i).GetComponent<Button>().interactable = true;
            }
        }

        Debug.Log("Type:" + type + " --- " +"Index:" + index);
        switch (type)
        {
            case 0:

                Sprites head = Resources.Load<Sprites>("Skins/Heads/Heads");
                Sprite headSprite = head.spriteList[index];

                // Each case writes the new index into playerProperties as well as changing the
                // sprite, so the next save keeps the choice.
                bodyParts.playerProperties.HeadType = index;

                bodyParts.ChangeHeadMesh(headSprite);

                break;
            case 1:

                // Same split as BodyParts.Init: an index below 7 is a hair sprite, and 7 or above
                // is a hat.
                if (index < 7)
                {
                    bodyParts.hairMesh.SetActive(true);

                    Sprites hair = Resources.Load<Sprites>("Skins/Hairs/Hairs");
                    Sprite hairSprite = hair.spriteList[index];
                    bodyParts.playerProperties.HairType = index;
                    if (index == hair.spriteList.Length - 1)
                    {
                        bodyParts.hairMesh.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        bodyParts.hairMesh.transform.GetChild(0).gameObject.SetActive(false);
                    }

                    bodyParts.ChangeHairMesh(hairSprite);
                }
                else
                {
                    bodyParts.playerProperties.HairType = index;
                    bodyParts.ChangeHatMesh(index);

                }

                Sprites eyeBrow = Resources.Load<Sprites>("Skins/Eyebrow/Eyebrow");
                // The eyebrow follows the hair option index, hat indices included.
                Sprite eyeBrowSprite = eyeBrow.spriteList[index];

                bodyParts.ChangeEyebrowMesh(eyeBrowSprite);

                break;
            case 2:

                Sprites eye = Resources.Load<Sprites>("Skins/Eyes/Eyes");
                Sprite eyeSprite = eye.spriteList[index];

                bodyParts.playerProperties.EyeType = index;

                bodyParts.ChangeEyeMesh(eyeSprite);

                // Eye and mouth share one option index, the same way BodyParts.Init restores both
                // from EyeType.
                Sprites mouth = Resources.Load<Sprites>("Skins/Mouths/Mouths");
                Sprite mouthSprite = mouth.spriteList[index];

                bodyParts.ChangeMouthMesh(mouthSprite);

                break;
            case 3:

                bodyParts.playerProperties.FootType = index;

                Sprite[] shoes = Resources.LoadAll<Sprite>("Skins/Shoes/Shoes");

                bodyParts.ChangeFootMesh(shoes[index]);

                break;
            case 4:

                bodyParts.playerProperties.BodyType = index;

                GameObject go;
                // Loads the body prefab by number (index 1 loads Skins/Bodies/1) and copies its
                // four part meshes, as Init does.
                go = Resources.Load<GameObject>("Skins/Bodies/"+index);

                Debug.Log(go.name + " - " + go.transform.childCount);

                bodyParts.ChangeArmMesh(go.transform.Find("Arm").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
                bodyParts.ChangeBodyMesh(go.transform.Find("Body").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
                bodyParts.ChangeRootMesh(go.transform.Find("Root").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
                bodyParts.ChangeLegMesh(go.transform.Find("Leg").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);

                break;
            case 5:

                bodyParts.playerProperties.SkinColorIndex = index;

                bodyParts.ChangeBodyColor(index);


                break;

            default:
                break;
        }


    }

    void Start()
    {
        // Opening tab 0 at start leaves only the first panel visible.
        ChangeTab(0);

    }

    public void OpenScene(string levelName)
    {
        // Loading another scene destroys this scene's objects, so a BodyParts here runs OnDestroy
        // and writes the save file.
        Application.LoadLevel(levelName);
    }


    /// <summary>
    /// Re-marks the stored choice in each panel: the button whose child index equals that panel's
    /// property is disabled, and the others are enabled. A stored value past the button count
    /// leaves all of them enabled, and panels after index 5 are not touched.
    /// </summary>
    public void TabInits()
    {
        for (int i = 0; i < panels.childCount; i++)
        {
            Transform currentPanel = panels.GetChild(i).GetChild(0);

            for (int j = 0; j < currentPanel.childCount; j++)
            {
                switch (i)
                {
                    case 0:                       

                        if (j == bodyParts.playerProperties.HeadType)
                        {                         
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }
                        break;

                    case 1:

                        if (j == bodyParts.playerProperties.HairType)
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }


                        break;
                    case 2:
                        if (j == bodyParts.playerProperties.EyeType)
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }

                        break;
                    case 3:

                        if (j == bodyParts.playerProperties.FootType)
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }
                        break;

                    case 4:

                        if (j == bodyParts.playerProperties.BodyType)
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }
                        break;

                    case 5:

                        if (j == bodyParts.playerProperties.SkinColorIndex)
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            currentPanel.GetChild(j).GetComponent<Button>().interactable = true;
                        }
                        break;


                }
            }
        }
    }

    /// <summary>
    /// Tabs and panels share the index i, so panels needs at least as many children as tabs.
    /// </summary>
    public void ChangeTab(int tabIndex)
    {

        
        activeTabIndex = tabIndex;

        for (int i = 0; i < tabs.childCount; i++)
        {
            if (tabIndex == i)
            {
                tabs.GetChild(i).GetComponent<Button>().interactable = false;
                panels.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                tabs.GetChild(i).GetComponent<Button>().interactable = true;
                panels.GetChild(i).gameObject.SetActive(false);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}

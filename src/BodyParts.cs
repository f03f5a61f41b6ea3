/*
 * Loads the saved character look from PlayerProperties.dat in the persistent data folder, applies
 * it to the character's sprite parts, and writes it back when the object is destroyed. Awake
 * deserializes the settings. Init turns each stored index into a sprite or mesh from Resources and
 * passes it to the matching Change method. CustomizeSceneController calls the same Change methods
 * when the player picks an option. The playerProperties field is the shared state: the customize
 * screen edits it, and SavePuppetObject serializes whatever it holds at that moment.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
public class BodyParts : MonoBehaviour
{
    [Header("Main Parts")]
    public GameObject bodyMesh;
    public GameObject rootMesh;


    [Header("Hands")]
    public GameObject armLeft;
    public GameObject armRight;

    [Header("Legs")]
    public GameObject legLeft;
    public GameObject legRight;
 
    [Header("Feet")]
    public GameObject footLeft;
    public GameObject footRight;

    [Header("Head Parts")]
    public GameObject hats;
    public GameObject headMesh;
    public GameObject hairMesh;
    public GameObject eyebrowMesh;
    public GameObject eyeMesh;
    public GameObject mouthMesh;

    
    [Header("Static Parts")]
    public GameObject staticArmLeft;
    public GameObject staticArmRight;
    public GameObject staticlegLeft;
    public GameObject staticlegRight;
    public GameObject staticNeck;

    /// <summary>
    /// Skin tints selected by SkinColorIndex in ChangeBodyColor.
    /// </summary>
    public Color[] skinColors;
    /// <summary>
    /// Holds one index per part (body, shoes, hair or hat, head, eyes, skin color), read by Init
    /// and edited by CustomizeSceneController.
    /// </summary>
    public PlayerProperties playerProperties;

    void Awake()
    {
        // Created before loading, so Init still has an object to read if the file is absent or
        // deserialization throws.
        playerProperties = new PlayerProperties();

        if (File.Exists(Application.persistentDataPath + "/PlayerProperties.dat"))
        {
            Debug.Log("Load PlayerProperties");

            try
            {
                //Open file
                using (Stream stream = File.Open(Application.persistentDataPath + "/PlayerProperties.dat", FileMode.Open))
                {
                    //read the file
                    var binaryFormatter = new BinaryFormatter();
                    // A type name the binder rejects throws inside Deserialize and ends in the
                    // catch below, which keeps the fresh default object.
                    binaryFormatter.Binder = new PlayerPropertiesBinder();
                    playerProperties = (PlayerProperties)binaryFormatter.Deserialize(stream);

                }
            }
            catch
            {
                Debug.Log("UserObject: save problem PlayerProperties.dat");
            }
         
        }
        else
        {
            Debug.Log("PlayerProperties Not Exist");
        }
        // Init runs in both branches, on the loaded values or on the defaults.
        Init();

        // When the main camera carries a CustomizeSceneController, its option buttons are synced
        // to the loaded values so the current choices show as selected.
        if (GameObject.Find("Main Camera").GetComponent<CustomizeSceneController>())
        {

            GameObject.Find("Main Camera").GetComponent<CustomizeSceneController>().TabInits();
        }
    }

    /// <summary>
    /// Rebuilds the whole look from playerProperties, applying each part the same way
    /// CustomizeSceneController applies a single choice.
    /// </summary>
    void Init()
    { 
        string path = "Skins/Bodies/";

        GameObject go;

        int bodyPartType = playerProperties.BodyType;

        // Body prefabs are named by number, so BodyType 2 loads Skins/Bodies/2. Its Arm, Body,
        // Root and Leg children supply the meshes for the character.
        go = Resources.Load<GameObject>(path + bodyPartType);

        Debug.Log(go.name + " - " + go.transform.childCount);


        ChangeArmMesh(go.transform.Find("Arm").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
        ChangeBodyMesh(go.transform.Find("Body").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
        ChangeRootMesh(go.transform.Find("Root").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);
        ChangeLegMesh(go.transform.Find("Leg").GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh);

        // LoadAll returns the sprites of the shoe sheet as an array, and FootType indexes that
        // array directly.
        Sprite[] shoes = Resources.LoadAll<Sprite>("Skins/Shoes/Shoes");
        ChangeFootMesh(shoes[playerProperties.FootType]);
        ChangeBodyColor(playerProperties.SkinColorIndex);

        // HairType values below 7 are hair sprites, and values of 7 and up select a hat instead
        // (see ChangeHatMesh).
        if (playerProperties.HairType < 7)
        {
            Sprites hair = Resources.Load<Sprites>("Skins/Hairs/Hairs");
            Sprite hairSprite = hair.spriteList[playerProperties.HairType];

            // Only the last hair entry turns on hairMesh's first child. With seven hair sprites,
            // for example, that is HairType 6.
            if (playerProperties.HairType== hair.spriteList.Length - 1)
            {
                hairMesh.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                hairMesh.transform.GetChild(0).gameObject.SetActive(false);
            }

            ChangeHairMesh(hairSprite);
        }
        else
        {
            ChangeHatMesh(playerProperties.HairType);
        }

        Sprites eyeBrow = Resources.Load<Sprites>("Skins/Eyebrow/Eyebrow");
        // The eyebrow list is indexed by HairType, hat values included, so it needs an entry for
        // every hair and hat option.
        Sprite eyeBrowSprite = eyeBrow.spriteList[playerProperties.HairType];
        ChangeEyebrowMesh(eyeBrowSprite);


        Sprites head = Resources.Load<Sprites>("Skins/Heads/Heads");
        Sprite headSprite = head.spriteList[playerProperties.HeadType];
        ChangeHeadMesh(headSprite);

        Sprites eye = Resources.Load<Sprites>("Skins/Eyes/Eyes");
        Sprite eyeSprite = eye.spriteList[playerProperties.EyeType];


        Sprites mouth = Resources.Load<Sprites>("Skins/Mouths/Mouths");
        // The mouth is also picked by EyeType, so the eye and mouth lists are chosen together by
        // one index.
        Sprite mouthSprite = mouth.spriteList[playerProperties.EyeType];
         
        ChangeEyeMesh(eyeSprite);
        ChangeMouthMesh(mouthSprite);

    }
    void OnDestroy()
    {
        // Saving on destroy keeps the choices made on the customize screen when the scene is left.
        SavePuppetObject();
    }

    /// <summary>
    /// FileMode.Create replaces any earlier file contents. Any exception is logged and not
    /// rethrown, and "Save" is logged either way.
    /// </summary>
    public void SavePuppetObject()
    {
        try
        {
            //Save file
            FileStream fileStream = new FileStream(Application.persistentDataPath + "/PlayerProperties.dat", FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(fileStream, playerProperties);

            fileStream.Close();
        }
        catch
        {
            Debug.Log("UserObject: save problem" + "    " + "PlayerProperties.dat");
        }

        Debug.Log("Save");
    }


    /// <summary>
    /// Hides the hair and shows only the hat child at index - 7. For example, HairType 9 shows hat
    /// child 2. An index under 7, or past the hat count, leaves every hat hidden.
    /// </summary>
    public void ChangeHatMesh(int index)
    {
        hairMesh.SetActive(false);

        for (int i = 0; i < hats.transform.childCount; i++)
        {
            if ((index - 7) == i)
            {
                hats.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                hats.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

    }
    /// <summary>
    /// Both arms get the same mesh. The leg and foot methods below follow the same left/right
    /// pattern.
    /// </summary>
    public void ChangeArmMesh(Anima2D.SpriteMesh currentMesh)
    {
        armLeft.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;
        armRight.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;

    }

    public void ChangeLegMesh(Anima2D.SpriteMesh currentMesh)
    {
        legLeft.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;
        legRight.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;

    }

    public void ChangeFootMesh(Sprite currentMesh)
    {
        footLeft.GetComponent<SpriteRenderer>().sprite = currentMesh;
        footRight.GetComponent<SpriteRenderer>().sprite = currentMesh;

    }

    public void ChangeRootMesh(Anima2D.SpriteMesh currentMesh)
    {
        rootMesh.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;

    }

    public void ChangeBodyMesh(Anima2D.SpriteMesh currentMesh)
    {
        bodyMesh.GetComponent<Anima2D.SpriteMeshInstance>().spriteMesh = currentMesh;
    }

    /// <summary>
    /// Hair and hats exclude each other: showing hair hides every hat, the reverse of
    /// ChangeHatMesh.
    /// </summary>
    public void ChangeHairMesh(Sprite currentMesh)
    {
        hairMesh.SetActive(true);

        for (int i = 0; i < hats.transform.childCount; i++)
        {
            hats.transform.GetChild(i).gameObject.SetActive(false);
        }
        
        hairMesh.GetComponent<SpriteRenderer>().sprite = currentMesh;
    }
    public void ChangeEyebrowMesh(Sprite currentMesh)
    {
        eyebrowMesh.GetComponent<SpriteRenderer>().sprite = currentMesh;
    }
    public void ChangeEyeMesh(Sprite currentMesh)
    {
        eyeMesh.GetComponent<SpriteRenderer>().sprite = currentMesh;
    }

    public void ChangeMouthMesh(Sprite currentMesh)
    {
        mouthMesh.GetComponent<SpriteRenderer>().sprite = currentMesh;
    }
    public void ChangeHeadMesh(Sprite currentMesh)
    {
        headMesh.GetComponent<SpriteRenderer>().sprite = currentMesh;
    }

    /// <summary>
    /// A single skinColors entry tints the head sprite and the four static limb meshes.
    /// </summary>
    public void ChangeBodyColor(int colorIndex)
    {
        headMesh.GetComponent<SpriteRenderer>().color = skinColors[colorIndex];
        staticArmLeft.GetComponent<Anima2D.SpriteMeshInstance>().color = skinColors[colorIndex];
        staticArmRight.GetComponent<Anima2D.SpriteMeshInstance>().color = skinColors[colorIndex];
        staticlegLeft.GetComponent<Anima2D.SpriteMeshInstance>().color = skinColors[colorIndex];
        staticlegRight.GetComponent<Anima2D.SpriteMeshInstance>().color = skinColors[colorIndex];
    }

    // Only lets the save file resolve types from the game's own assembly.
    private sealed class PlayerPropertiesBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // The assembly name from the stream is not used; the type is looked up by name only in
            // the assembly that defines PlayerProperties.
            System.Type type = typeof(PlayerProperties).Assembly.GetType(typeName);
            if (type == null)
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }
    }

}

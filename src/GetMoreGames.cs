/*
 * Downloads a JSON array of game entries from BundleURL when the scene starts, turns each entry
 * into a SingleGameObject, and builds one clickable button per game under parentPanel. The request
 * runs as a coroutine, and only a response without an error reaches JSONDivider. JSONDivider
 * replaces singleGameObjectList and then calls CreateMoreGameButtons, so the buttons are built
 * from the list just parsed. Each button gets an ImageDownloader for its icon and opens the
 * entry's Android link when clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GetMoreGames : MonoBehaviour
{
    public List<SingleGameObject> singleGameObjectList;
    public GameObject gameObjectButton;
    public Transform parentPanel;
    public string BundleURL;

    void Start()
    {
        StartCoroutine(StartURL(BundleURL));
    }

    /// <summary>
    /// Starts a request for the given URL and returns false at once, before the download has
    /// finished or been parsed.
    /// </summary>
    public bool Connection(string URL)
    {
        StartCoroutine(StartURL(URL));
        return false;
    }


    IEnumerator StartURL(string uri)
    {
        string ErrorMessage = string.Empty;

        using (WWW www = new WWW(uri))
        {
            yield return www;
            // On error the message is only logged and parsing is skipped, so no buttons are
            // created.
            if (www.error != null)
            {
                Debug.Log("ERROR");
                ErrorMessage = www.error;
            }
            if (ErrorMessage == string.Empty)
            {
                Debug.Log("Success");
                JSONDivider(www.text);
            }
        }
    }

    void AddClickEvent(Button b, SingleGameObject singleGameObject)
    {
        // The entry arrives as a method parameter, so each listener keeps its own entry rather
        // than sharing the loop's last one.
        b.onClick.AddListener(delegate { OpenURL(singleGameObject.Android); });
    }
    void OpenURL(string targetURL)
    {
        Debug.Log("Click" + targetURL);
        Application.OpenURL(targetURL);
    }

    void CreateMoreGameButtons()
    {

        for (int i = 0; i < singleGameObjectList.Count; i++)
        {
            // The entry whose bundle equals this app's identifier is skipped, so the running game
            // is never listed.
            if (singleGameObjectList[i].Bundle != Application.identifier)
            {
                GameObject b = Instantiate(gameObjectButton);
                b.transform.GetChild(0).GetComponent<Text>().text = singleGameObjectList[i].Name;
                b.AddComponent<ImageDownloader>().coverImageUri = singleGameObjectList[i].Icon;
                b.transform.SetParent(parentPanel);
                // SetParent keeps the world transform by default, so the scale is reset to one
                // after parenting.
                b.transform.localScale = Vector3.one;
                AddClickEvent(b.GetComponent<Button>(), singleGameObjectList[i]);
            }
          

        }
    }
    void JSONDivider(string text)
    {

        singleGameObjectList = new List<SingleGameObject>();
        Debug.Log(text);
        JSONObject json = new JSONObject(text);
        foreach (JSONObject item in json.list)
        {
            SingleGameObject info = new SingleGameObject();
            info.Id = item["id"].str;
            info.Name = item["name"].str;
            info.Bundle = item["bundle"].str;
            info.Icon = item["icon"].str;
            info.Ios = item["ios"].str;
            info.Android = item["android"].str;
            singleGameObjectList.Add(info);
          
           


        }

        CreateMoreGameButtons();
    }

}

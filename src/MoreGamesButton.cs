/*
 * Requests the game list from BundleURL, finds the entry whose bundle equals this app's identifier
 * and adds an ImageDownloader to this GameObject with that entry's icon. If the request fails or
 * no entry matches, nothing is added.
 */
using UnityEngine;
using System.Collections;

public class MoreGamesButton : MonoBehaviour
{

    public string BundleURL;

    void Start()
    {
        StartCoroutine(StartURL(BundleURL));
    }

    IEnumerator StartURL(string uri)
    {
        string ErrorMessage = string.Empty;
        Debug.Log(uri);
        using (WWW www = new WWW(uri))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("ERROR");
                ErrorMessage = www.error;
            }
            if (ErrorMessage == string.Empty)
            {
                JSONDivider(www.text);
            }
        }
    }


    void JSONDivider(string text)
    {
        Debug.Log(text);
        string imageUrl = string.Empty;
        JSONObject json = new JSONObject(text);
        foreach (JSONObject item in json.list)
        {
            if (item["bundle"].str == Application.identifier)
            {
                imageUrl = item["icon"].str;
                // The first matching entry wins; later entries with the same bundle are ignored.
                break;
            }
        }
        if (imageUrl != string.Empty)
        {
           

            // The added component's Start begins the icon download.
            gameObject.AddComponent<ImageDownloader>().coverImageUri = imageUrl;
        }

    }

}

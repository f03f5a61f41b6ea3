/*
 * Enables moreGameButton only after a web request succeeds. Awake starts ConnectionCheck, which
 * fetches a page and sets connectionFlag on success, and FixedUpdate copies that flag into the
 * button's interactable state every physics step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WebView : MonoBehaviour
{
    public Button moreGameButton;
    public bool connectionFlag;



    void Awake()
    {
        connectionFlag = false;
        StartCoroutine(ConnectionCheck());
    }

    void FixedUpdate()
    {
        if (connectionFlag == true)
        {
            moreGameButton.gameObject.GetComponent<Button>().interactable = true;

        }
        else {
             moreGameButton.gameObject.GetComponent<Button>().interactable = false;

        }
    }
    IEnumerator ConnectionCheck()
    {


        using (WWW www = new WWW("http://www.google.com"))
        {
            yield return www;
            // Any non-null error leaves connectionFlag false, so the button stays disabled for the
            // life of this object; the check runs only once.
            if (www.error != null)
            {
                Debug.Log("CONNECTION FAIL");
            }
            else
            {
                connectionFlag = true;
                Debug.Log("CONNECTION OK");
            }
        }
    }

}

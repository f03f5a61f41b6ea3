using UnityEngine;
using System.Collections;

public class DummySplash : MonoBehaviour
{
    // Use this for initialization


    void Start()
    {
        StartCoroutine(SplashDelay());
    }

    IEnumerator SplashDelay()
    {
        // Fixed 5.5 s splash, then loads build index 1.
        yield return new WaitForSeconds(5.5f);
        Application.LoadLevel(1);

    }

    // Update is called once per frame
    void Update()
    {

    }
}

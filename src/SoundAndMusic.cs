using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;SoundAndMusic&gt;.instance and adds no behaviour of its own.
/// </summary>
public class SoundAndMusic : Singleton<SoundAndMusic>
{
    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Generic base that gives each derived type a static instance; with isPersistant set, the first
 * one is kept across scene loads and duplicates destroy their GameObject, otherwise the latest
 * Awake wins.
 */
using UnityEngine;

public class Singleton<Instance> : MonoBehaviour where Instance : Singleton<Instance>
{
    public static Instance instance;
    public bool isPersistant;

    public virtual void Awake()
    {
        if (isPersistant)
        {
            // A destroyed previous instance also converts to false here.
            if (instance == false)
            {
                instance = this as Instance;
            }
            else
            {
                Destroy(this.gameObject);
            }
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            instance = this as Instance;

        }
    }
}

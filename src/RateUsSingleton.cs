/*
 * Base class that exposes one static instance per derived type. With isPersistant set, the first
 * instance survives scene loads and later ones destroy their own GameObject; otherwise each new
 * Awake replaces the instance.
 */
using UnityEngine;

public class RateUsSingleton<Instance> : MonoBehaviour where Instance : RateUsSingleton<Instance>
{
    public static Instance instance;
    public bool isPersistant;

    public virtual void Awake()
    {
        if (isPersistant)
        {
            // Unity's bool conversion also treats a destroyed object as false.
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

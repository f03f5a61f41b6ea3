/*
 * Holds one game entry as parsed by GetMoreGames: Bundle is compared to the app's identifier, Icon
 * feeds an ImageDownloader, and Android is opened on click. Every property simply reads or writes
 * its backing field, and each starts as null.
 */
using UnityEngine;

public class SingleGameObject
{
    private string id;
    private string name;
    private string bundle;
    private string icon;
    private string ios;
    private string android;
    public string Id
    {
        get { return id; }
        set { id = value; }
    }
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    public string Bundle
    {
        get { return bundle; }
        set { bundle = value; }
    }
    public string Icon
    {
        get { return icon; }
        set { icon = value; }
    }
    public string Ios
    {
        get { return ios; }
        set { ios = value; }
    }
    public string Android
    {
        get { return android; }
        set { android = value; }
    }

}

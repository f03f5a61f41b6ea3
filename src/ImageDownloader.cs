/*
 * Loads an image from coverImageUri when the component starts and shows it as a sprite on the
 * Image of the same GameObject. isFinished is set only after a successful load, and SetCoverImage
 * starts no new download once it is true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageDownloader : MonoBehaviour
{

    public bool isFinished;
    public string coverImageUri;
    public void SetCoverImage(string imageUrl)
    {
        if (!isFinished)
        {
            StartCoroutine(DownloadImage(imageUrl));

        }


    }


    void Start()
    {
        SetCoverImage(coverImageUri);


    }

    IEnumerator DownloadImage(string imageUrl)
    {
        using (WWW www = new WWW(imageUrl))
        {
            yield return www;
            // An error throws, which ends the coroutine and leaves the Image and isFinished
            // unchanged.
            if (www.error != null) { throw new System.Exception("WWW download had an error:" + www.error); }

            Texture2D image = www.texture;
            Rect rec = new Rect(0, 0, image.width, image.height);
            // The sprite covers the whole texture, with a centred pivot and 100 pixels per world
            // unit.
            Sprite tempSprite = Sprite.Create(image, rec, new Vector2(0.5f, 0.5f), 100);
            GetComponent<Image>().enabled = true;
            GetComponent<Image>().sprite = tempSprite;
            isFinished = true;
        }
    }

}

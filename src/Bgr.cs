/*
 * Picks a background texture from an array by a saved index, stores the choice in PlayerPrefs, and
 * shows it on a UI RawImage or, when none is assigned, on a material. Awake puts the latest
 * instance in a static field and reads the saved index, so the static methods need Awake to have
 * run first. With no RawImage assigned, Update watches the screen size and rescales the transform
 * to the camera viewport whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bgr : MonoBehaviour
{
    public static int bgrId = 0;

    static Bgr instance;

    public RawImage menuBgrImage;
    public Texture2D[] textures;
    public Material material;

    Vector2 lastScreenSize;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        // GetInt returns 0 when the key is missing, so the first run shows texture 0.
        bgrId = PlayerPrefs.GetInt("bgrId");
        lastScreenSize = new Vector2(Screen.width,Screen.height);
    }


    void Start()
    {
        if(instance.menuBgrImage==null)
        {
            onScreenResized();
        }
        setBgrTexture(bgrId);
    }

    void Update ()
    {
        if(instance.menuBgrImage ==null)
        {
            Vector2 newSize = new Vector2(Screen.width, Screen.height);
            if (lastScreenSize != newSize)
            {
                lastScreenSize = newSize;
                onScreenResized();
            }
        }
	}

    public void onScreenResized()
    {
        // Both axes use the world point of the viewport's top-right corner divided by 5; a corner
        // at x = 10 gives x scale 2. The y scale stays 1.
        transform.localScale = new Vector3((Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).x) / 5f, 1f, (Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).z) / 5.0f );
    }

    public static void setBgrResize()
    {
        instance.transform.localScale = new Vector3((Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).x) / 5f, 1f, (Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0)).z) / 5.0f );
    }

    public static void setBgrTexture(int _id)
    {
        // The id is saved before the array lookup, so it must be a valid index into textures.
        bgrId = _id;
        PlayerPrefs.SetInt("bgrId", _id);
        if (instance.menuBgrImage == null)
        {
            instance.material.mainTexture = instance.textures[_id];
        }
        else
        {
            instance.menuBgrImage.texture = instance.textures[_id];
        }
    }
}

// Stand-in for the Unity editor's part in a scene file: small helpers the scene builders use to
// create objects (plain or UI with a RectTransform), labels, images, buttons with their click
// handlers, placeholder textures and sprites, the way the scene and prefab data would hold them.
using UnityEngine;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class Make
    {
        // A plain object under parent (or a root object).
        public static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            return go;
        }

        // A UI object: a RectTransform under parent, at anchoredPosition (x, y).
        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            RectTransform rt = go.AddComponent<RectTransform>();
            if (parent != null)
            {
                rt.SetParent(parent);
            }
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }

        // A Text object. Lang.executeHierarchy uses the object's name as the lang key, so labels
        // are named by their key and get their text from it; values get a plain name.
        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Rect(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, float alpha = 1, string sprite = null)
        {
            Image img = Rect(name, parent).gameObject.AddComponent<Image>();
            img.color = new Color(1, 1, 1, alpha);
            if (sprite != null)
            {
                img.sprite = Sprite(sprite);
            }
            return img;
        }

        public static RawImage RawImage(string name, Transform parent)
        {
            return Rect(name, parent).gameObject.AddComponent<RawImage>();
        }

        // A dialog root as the dialog prefabs have it: a RectTransform with a transparent Image
        // the dialog fades in (DOColor), under parent.
        public static RectTransform Dialog(string name, Transform parent)
        {
            RectTransform rt = Rect(name, parent);
            rt.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            return rt;
        }

        // A button: a UI object with an Image and a Button, with a label Text named by its lang
        // key (no label for icon buttons).
        public static RectTransform Button(string name, Transform parent, string labelKey = null, float x = 0, float y = 0)
        {
            RectTransform rt = Rect(name, parent, x, y);
            rt.gameObject.AddComponent<Image>();
            rt.gameObject.AddComponent<Button>();
            if (labelKey != null)
            {
                Text(labelKey, rt);
            }
            return rt;
        }

        // The handler the button's onClick calls, as the scene file holds it: target's public method,
        // with its fixed argument where the scene gives one.
        public static RectTransform OnClick(this RectTransform button, MonoBehaviour target, string handler, object argument = null)
        {
            button.GetComponent<Button>().onClick.AddPersistentListener(target, handler, argument);
            return button;
        }

        // A placeholder picture; the name is what `show` prints for it.
        public static Texture2D Texture(string name)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.name = name;
            return tex;
        }

        public static Texture2D[] Textures(string prefix, int count)
        {
            Texture2D[] result = new Texture2D[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = Texture(prefix + " " + i);
            }
            return result;
        }

        public static Sprite Sprite(string name)
        {
            Sprite sprite = UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // Prefab assets are not scene objects: their templates live (active) under one inactive
        // root, so they never Awake or Update, and Instantiate copies them as active objects.
        public static Transform Templates()
        {
            GameObject go = new GameObject("Prefabs");
            go.SetActive(false);
            return go.transform;
        }
    }
}

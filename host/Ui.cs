// Stands in for the Unity editor's scene building: small helpers the scene files share.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    /// <summary>
    /// The object is parented with worldPositionStays false and then given its local position. The
    /// position is therefore relative to the parent, or to the world when parent is null, and the
    /// default puts the object at that origin.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject Canvas(string name = "Canvas")
    {
        GameObject go = Make(name);
        go.AddComponent<Canvas>();
        return go;
    }

    public static Text Text(GameObject parent, string name, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(GameObject parent, string name, Sprite sprite = null)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    // label null: no label child; else a child Text named NAME + "Text"
    public static Button Button(GameObject parent, string name, string label, Action onClick)
    {
        GameObject go = Make(name, parent);
        Button button = go.AddComponent<Button>();
        if (label != null)
        {
            Text(go, name + "Text", label);
        }
        // The lambda adapts the plain Action to the UnityEvent's listener type.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    public static Toggle Toggle(GameObject parent, string name, string label, bool isOn, Action<bool> onChange)
    {
        GameObject go = Make(name, parent);
        Toggle toggle = go.AddComponent<Toggle>();
        // Unlike Button, this always creates the label child, even when label is null.
        Text(go, name + "Text", label);
        // isOn is set before the listener is attached, so the starting value never reaches
        // onChange.
        toggle.isOn = isOn;
        toggle.onValueChanged.AddListener(on => onChange(on));
        return toggle;
    }

    public static GameObject Prefab(string path)
    {
        // The object is named after the last path segment, so "Prefabs/Tutorial/package" gives
        // "package". With no '/', LastIndexOf returns -1 and the whole path becomes the name.
        GameObject go = GameObject.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
        // The object is registered under the full path, which is the key later Resources.Load
        // calls must use.
        Resources.Register(path, go);
        return go;
    }

    public static Sprite Sprite(string path, float widthPx = 24, float heightPx = 24)
    {
        Sprite sprite = UnityEngine.Sprite.Blank(path, widthPx, heightPx);
        Resources.Register(path, sprite);
        return sprite;
    }

    // a DialogManager with its clickable balloon
    public static DialogManager Dialogs(GameObject parent)
    {
        DialogManager dialogs = Make("Dialogs", parent).AddComponent<DialogManager>();
        GameObject go = Make("DialogBalloon", dialogs.gameObject);
        DialogBalloon balloon = dialogs.dialogBalloon = go.AddComponent<DialogBalloon>();
        // A click anywhere on the balloon runs its callback.
        go.AddComponent<Button>().onClick.AddListener(balloon.RunCallbackFunction);
        balloon.dialogPanel = Image(go, "DialogPanel").gameObject;
        balloon.leftHead = Image(go, "LeftHead");
        balloon.rightHead = Image(go, "RightHead");
        balloon.textUI = Text(go, "DialogText");
        // These sprites are looked up when Dialogs runs, so they must be registered beforehand for
        // the balloon to get them.
        balloon.leftDialog = Resources.Load<Sprite>("Sprites/GUI/dialog_left");
        balloon.rightDialog = Resources.Load<Sprite>("Sprites/GUI/dialog_right");
        balloon.centeredDialog = Resources.Load<Sprite>("Sprites/GUI/dialog_centered");
        go.SetActive(false);
        return dialogs;
    }
}

// The scenes and prefabs Unity would load from the game's scene and prefab files, built in code: each
// builder makes only the objects, components and inspector values that the scripts look up or use,
// under the names the code uses. Art is blank: sprites are empty placeholders, clips are silent.
using System;
using System.Collections.Generic;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Registers a builder for every scene, as the build settings list them.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Loader", LoaderScene);
        Engine.RegisterScene("Main Menu", MainMenuScene);
        Engine.RegisterScene("Standard", StandardScene);
        Engine.RegisterScene("Tilt", TiltScene);
        Engine.RegisterScene("Tutorial", TutorialScene);
        Engine.RegisterScene("Challenge 1", ChallengeScene);
        Engine.RegisterScene("Party", PartyScene);
    }

    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>A prefab asset, built once: it is in no scene and is only copied by Instantiate.</summary>
    static GameObject Prefab(string name, Func<GameObject> build)
    {
        if (!prefabs.TryGetValue(name, out GameObject prefab)) prefabs[name] = prefab = Engine.Prefab(build);
        return prefab;
    }

    /// <summary>An object at local (x, y) under the parent, or a root object when there is none.</summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        Place(go, parent, x, y);
        return go;
    }

    /// <summary>A UI object (with a RectTransform) at local (x, y) under the parent.</summary>
    static GameObject Ui(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        Place(go, parent, x, y);
        return go;
    }

    static void Place(GameObject go, Transform parent, float x, float y)
    {
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
    }

    /// <summary>Adds a component and sets its inspector values.</summary>
    static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static AudioClip Clip(string name, float seconds = 1f) { return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false); }

    static Sprite Art(string name) { return new Sprite(name); }

    static Text Label(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        return Ui(name, parent, x, y).Add<Text>(t => t.text = text);
    }

    static Image Picture(string name, Transform parent, float x = 0f, float y = 0f)
    {
        return Ui(name, parent, x, y).Add<Image>();
    }

    /// <summary>A TextController over three Text layers: highlight, shadow and face.</summary>
    static TextController Layers(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        GameObject go = Ui(name, parent, x, y);
        Text[] texts = { Label("Highlight", go.transform, text), Label("Shadow", go.transform, text), Label("Face", go.transform, text) };
        return go.Add<TextController>(c => c.texts = texts);
    }

    /// <summary>The scene's EventSystem, with the Rewired input module that turns UI input into navigation and submit.</summary>
    static GameObject EventSystemObject()
    {
        GameObject go = Obj("EventSystem");
        go.Add<EventSystem>();
        go.Add<RewiredStandaloneInputModule>();
        go.Add<EventSystemControl>();
        return go;
    }

    /// <summary>The full-screen image SceneTransition fades.</summary>
    static Image TransitionFade(Transform canvas)
    {
        Image fade = Picture("Transition Fade", canvas);
        fade.color = Color.black;
        return fade;
    }

    /// <summary>Explicit up/down navigation through the selectables, in order.</summary>
    static void Vertical(IList<Selectable> column)
    {
        for (int i = 0; i < column.Count; i++)
        {
            Navigation n = column[i].navigation;
            n.mode = Navigation.Mode.Explicit;
            n.selectOnUp = i > 0 ? column[i - 1] : null;
            n.selectOnDown = i < column.Count - 1 ? column[i + 1] : null;
            column[i].navigation = n;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text drawn as a stack of UI Text layers: 0 the highlight, 1 the shadow, 2 the face. Every layer
/// shows the same string and takes its own colour. Turning the component off hides the layers.
/// </summary>
public class TextController : MonoBehaviour
{
    public Text[] texts;

    public string String { get { return texts[0].text; } }

    void Awake()
    {
        // Another script may have turned this off before it woke, so the layers follow the current
        // state.
        Show(enabled);
    }

    void OnEnable()
    {
        Show(true);
    }

    void OnDisable()
    {
        Show(false);
    }

    private void Show(bool visible)
    {
        foreach (Text text in texts)
        {
            text.enabled = visible;
        }
    }

    public void SetText(string text)
    {
        foreach (Text layer in texts)
        {
            layer.text = text;
        }
    }

    /// <summary>
    /// Colours the face, the top layer.
    /// </summary>
    public void SetColor(Color color)
    {
        SetColor(color, texts.Length - 1);
    }

    public void SetColor(Color color, int index)
    {
        texts[index].color = color;
    }
}

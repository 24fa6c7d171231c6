// The stand-in for Unity's UI components that the scripts use.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
    public Color color;
}

public class Text : Component
{
    public string text;
}

// Stand-in for Unity's UI (namespace UnityEngine.UI): Text, Image and Button, with only what the game calls.
namespace UnityEngine.UI
{
  public class Text : Component
  {
    public string text = "";
  }

  public class Image : Component
  {
    public Sprite sprite;
  }

  public class Button : Component
  {
    public class ButtonClickedEvent
    {
      Action listeners;
      public void AddListener(Action call) => listeners += call;
      public void Invoke() => listeners?.Invoke();
    }

    // A property, not a field: a copied button starts with no listeners of its own.
    public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    public Image image => GetComponent<Image>();
  }
}

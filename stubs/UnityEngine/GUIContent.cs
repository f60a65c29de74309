// Stand-in for UnityEngine.GUIContent: the text a GUIStyle measures.
namespace UnityEngine {

  public class GUIContent {
    public GUIContent() {
      text = "";
    }

    public GUIContent(string text) {
      this.text = text;
    }

    public string text { get; set; }
  }

}

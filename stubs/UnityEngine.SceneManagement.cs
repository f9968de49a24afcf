// Stand-in for Unity's scene loading (namespace UnityEngine.SceneManagement). No other scene exists here:
// it prints the scene asked for.
namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    public static void LoadScene(string sceneName) => Debug.Log("[Unity] LoadScene " + sceneName);
  }
}

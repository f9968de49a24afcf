// Stand-in for Unity's web requests (namespace UnityEngine.Networking): a real request, through HttpClient for
// http(s) and by reading the file for file:// URLs, done at once when it is sent.
namespace UnityEngine.Networking
{
  public class UnityWebRequest : IDisposable
  {
    static readonly HttpClient client = new HttpClient();
    readonly string url;
    public DownloadHandler downloadHandler = new DownloadHandler();
    public bool isNetworkError, isHttpError, isDone;

    public UnityWebRequest(string url) { this.url = url; }
    public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

    public UnityWebRequest SendWebRequest()
    {
      try
      {
        var uri = new Uri(url);
        if (uri.IsFile)
          downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
        else
        {
          var response = client.GetAsync(uri).Result;
          isHttpError = !response.IsSuccessStatusCode;
          downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
        }
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is AggregateException)
      {
        isNetworkError = true;
      }
      isDone = true;
      return this;
    }

    // The response is already read whole: nothing native is held to release.
    public void Dispose() { }
  }

  public class DownloadHandler
  {
    public byte[] data = new byte[0];
    public string text => System.Text.Encoding.UTF8.GetString(data);
  }

  public class DownloadHandlerTexture : DownloadHandler
  {
    public Texture2D texture => Texture2D.FromPng(data);
  }

  public static class UnityWebRequestTexture
  {
    public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
  }
}

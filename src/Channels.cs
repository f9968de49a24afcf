/// <summary>
/// The distribution channels; Main picks one by name, or Baidu when none is given.
/// </summary>
public enum Channels
{
  Baidu,
  Xiaomi,
  Vivo,
  Oppo,
  Pailedi
}

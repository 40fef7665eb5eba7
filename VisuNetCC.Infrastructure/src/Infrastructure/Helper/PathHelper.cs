namespace VisuNetCC.Infrastructure.Helper {
  public static class PathHelper {
    /// <summary>
    /// A path longer than maxLength keeps its end and starts with dotCount dots, so the result
    /// is maxLength long; shorter paths, null and empty stay as they are.
    /// </summary>
    public static string TrimPath(string path, int maxLength, int dotCount = 3) {
      if (path == null || path.Length <= maxLength) {
        return path;
      }
      return new string('.', dotCount) + path.Substring(path.Length - (maxLength - dotCount));
    }
  }
}

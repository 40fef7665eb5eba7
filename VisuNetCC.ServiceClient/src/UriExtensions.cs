using System;
using System.Linq;

namespace VisuNetCC.ServiceClient
{
  public static class UriExtensions
  {
    public static Uri Append(this Uri uri, params string[] paths)
    {
      return new Uri(paths.Aggregate<string, string>(uri.AbsoluteUri, (string current, string path) => {
        return current.TrimEnd('/') + "/" + path.TrimStart('/');
      }));
    }
  }
}

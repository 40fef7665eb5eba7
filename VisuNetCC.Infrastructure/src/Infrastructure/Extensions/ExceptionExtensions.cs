using System;
using System.Collections.Generic;

namespace VisuNetCC.Infrastructure.Extensions {
  public static class ExceptionExtensions {
    /// <summary>
    /// The messages of the exception and of each inner exception below it, outermost first.
    /// </summary>
    public static List<string> IterateInnerMessages(this Exception exception) {
      var messages = new List<string>();
      for (var current = exception; current != null; current = current.InnerException) {
        messages.Add(current.Message);
      }
      return messages;
    }
  }
}

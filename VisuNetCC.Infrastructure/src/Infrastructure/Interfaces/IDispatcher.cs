using System;
using System.Threading.Tasks;

namespace VisuNetCC.Infrastructure.Interfaces {
  /// <summary>
  /// Runs actions on the UI thread.
  /// </summary>
  public interface IDispatcher {
    void Invoke(Action action);
    void BeginInvoke(Action action);
    Task InvokeAsync(Action action);
  }
}

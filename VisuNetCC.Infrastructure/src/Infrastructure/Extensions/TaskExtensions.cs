using System.Threading.Tasks;

namespace VisuNetCC.Infrastructure.Extensions {
  public static class TaskExtensions {
    /// <summary>
    /// Lets the task run on without awaiting it; a fault is logged instead of being lost.
    /// </summary>
    public static void FireAndForget(this Task task) {
      task.ContinueWith(t => Log.Error(typeof(TaskExtensions), "Fire and forget task failed.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }
  }
}

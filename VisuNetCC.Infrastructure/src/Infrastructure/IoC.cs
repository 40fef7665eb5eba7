using Ninject;

namespace VisuNetCC.Infrastructure {
  /// <summary>
  /// The one service container of the program; IoCInitializer records every binding on Kernel.
  /// </summary>
  public class IoC {
    public static IoC Instance { get; } = new IoC();

    public IKernel Kernel { get; } = new StandardKernel();

    public T Get<T>() {
      return Kernel.Get<T>();
    }
  }
}

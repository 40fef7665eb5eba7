/*
 * States of a function step; zero, the default, is Waiting.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum FunctionStepState {
    Waiting,
    InProgress,
    Succeeded,
    Failed
  }
}

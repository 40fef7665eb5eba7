/*
 * Gets and sets the path that is kept as the last project.
 */
namespace VisuNetCC.Infrastructure.Interfaces {
  public interface ILastProjectService {
    string GetLastProject();
    void SetLastProject(string path);
  }
}

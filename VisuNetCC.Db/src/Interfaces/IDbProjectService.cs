/*
 * Declares the project file operations: create or open a project with a password, save it in place
 * or under another file, and report the open file's path.
 */
namespace VisuNetCC.Db.Interfaces;

using System.IO;

/// <summary>
///     Creates, opens and saves the project file.
/// </summary>
public interface IDbProjectService
{
    bool IsProjectLoaded { get; }

    void SaveProject();

    void SaveAsProject(FileInfo projectFile, bool overrideExisting);

    void OpenProject(FileInfo projectFile, string projectPassword);

    void CreateProject(FileInfo projectFile, bool overrideExisting, string projectPassword);

    string GetOpenProjectFilePath();
}

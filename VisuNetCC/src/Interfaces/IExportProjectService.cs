namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Provides export capability.
    /// </summary>
    public interface IExportProjectService
    {
        /// <summary>
        /// Runs the export logic.
        /// </summary>
        /// <param name="exportFilePath">File path for the export file.</param>
        void ExportProject(string exportFilePath);
    }
}

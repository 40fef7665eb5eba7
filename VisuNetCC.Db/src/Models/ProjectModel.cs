/*
 * Minimal data holder carrying only an Id and a version string.
 */
namespace VisuNetCC.Db.Models
{
    public class ProjectModel
    {
        public int          Id          { get; set; }
        public string       Version     { get; set; }
    }
}

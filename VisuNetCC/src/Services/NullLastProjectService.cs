/*
 * Implements the last-project interface without storing anything. Getters return null or an empty
 * string, and setters and Clear do nothing. The one exception is the auto-load flag, which is kept
 * in memory for the lifetime of the instance.
 */
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Services
{
    public class NullLastProjectService : ILastProjectService
    {
        private bool shouldAutoLoadLastProject = false;

        public string GetLastProject()
        {
            // Returns null, whereas the registry-backed service returns an empty string on
            // failure, so callers may see either.
            return null;
        }

        public bool GetShouldAutoLoadLastProject()
        {
            return shouldAutoLoadLastProject;
        }


        public void SetLastProject(string path)
        {
        }

        public void SetShouldAutoLoadLastProject(bool value)
        {
            this.shouldAutoLoadLastProject = value;
        }

        public void Clear()
        {
        }

        public string GetLastUserName()
        {
            return string.Empty;
        }

        public void SetLastUser(string userName)
        {
        }
    }
}

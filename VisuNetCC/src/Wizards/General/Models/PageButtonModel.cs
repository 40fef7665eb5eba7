/*
 * Flags for which wizard navigation buttons a page shows: back, next, cancel and finish.
 */
namespace VisuNetCC.Wizards.General.Models
{
    public class PageButtonModel
    {
        public bool ShowBackButton { get; set; }
        public bool ShowNextButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool ShowFinishButton { get; set; }
    }
}

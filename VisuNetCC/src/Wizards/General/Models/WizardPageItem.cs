/*
 * Pairs a wizard page's view type with its category number and button settings.
 */
using System;

namespace VisuNetCC.Wizards.General.Models
{
    public class WizardPageItem
    {
        public Type PageType { get; set; }
        public int PageCategory { get; set; }
        public PageButtonModel PageButtonModel { get; set; }
    }
}

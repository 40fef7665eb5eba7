/*
 * Code-behind for the factory reset summary page, whose constructor only loads its XAML component.
 */
using VisuNetCC.Resources;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public partial class FactoryResetSummaryPageView
    {
        #region Construction
        public FactoryResetSummaryPageView()
        {
            InitializeComponent();
        }
        #endregion
    }
}

/*
 * Fixed values named like WizardViewModel's step captions and current step: three captions, with
 * index 2 (the third) as current.
 */
using System.Collections.Generic;

namespace VisuNetCC.Wizards
{
    class WizardViewModelDesignTime
    {
        public List<string> WizardCategorySteps
        {
            get
            {
                return new List<string>() { "First step", "Second step", "Third step" };
            }
        }

        public int CurrentWizardStep
        {
            get { return 2; }
        }
    }
}

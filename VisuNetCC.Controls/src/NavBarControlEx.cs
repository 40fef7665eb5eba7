/*
 * A NavBarControl that also raises IsExpandedChanged with the new expanded state, before the base
 * class handles the change.
 */
using System;
using DevExpress.Xpf.NavBar;

namespace VisuNetCC.Controls
{
    public class NavBarControlEx : NavBarControl
    {
        public event EventHandler<bool> IsExpandedChanged;

        protected override void RaiseIsExpandedChanged(bool oldValue, bool newValue)
        {
            IsExpandedChanged?.Invoke(this, newValue);
            
            base.RaiseIsExpandedChanged(oldValue, newValue);
        }

    }
}

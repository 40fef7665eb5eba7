/*
 * Bindable pair of group id and name; each setter goes through the base class, which notifies
 * bound views when the value changes.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.GroupItems
{
    public class GroupItem : BindableBase
    {
        private int groupId;
        private string groupName;

        public int GroupId
        {
            get { return groupId; }
            set { SetProperty(ref groupId, value); }
        }

        public string GroupName
        {
            get { return groupName; }
            set { SetProperty(ref groupName, value); }
        }
    }
}

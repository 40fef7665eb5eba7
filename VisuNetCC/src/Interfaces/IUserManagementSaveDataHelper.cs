/*
 * Declares a single save step that takes the bindable user groups and the users together.
 */
using VisuNetCC.DataTypes;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Interfaces
{
    public interface IUserManagementSaveDataHelper
    {
        void SaveData(BindingListEx<BindableUserGroupModel> userGroups, BindingListEx<BindableUserModel> users);
    }
}

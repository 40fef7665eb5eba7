using VisuNetCC.DataTypes;
using VisuNetCC.Infrastructure;
using VisuNetCC.ServiceClient.Models;

namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Saves the edited user groups and users together in one call.
    /// </summary>
    public interface IUserManagementSaveDataHelper
    {
        void SaveData(BindingListEx<BindableUserGroupModel> userGroups, BindingListEx<BindableUserModel> users);
    }
}

/*
 * Manages licenses: scanning devices for new ones, adding keys, removing them, and assigning or
 * unassigning them to devices by id.
 */
namespace VisuNetCC.Infrastructure.Interfaces {
  public interface ILicenseService {
    void ScanForNewLicensesOnAllDevices();
    void ScanForNewLicensesOnDevice(int deviceId);
    int AddLicense(string licenseKey);
    void RemoveLicense(int licenseId);
    void AssignLicenseToDevice(int licenseId, int deviceId);
    void UnassignLicenseFromDevice(int licenseId);
    void UnassignAllLicenseOfADevice(int deviceId);
  }
}

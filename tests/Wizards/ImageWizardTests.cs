/*
 * Walks the capture image wizard for two online devices: the target page, the image type page with
 * backup off, and the name page. The name page is checked against a temporary share that already
 * holds old_panel2.pfimage. The action's script step is then run by reflection against a RealProxy
 * channel that records the call. The recorded arguments are unpacked to check the script sent for
 * the first device. The class itself serves as the network share service, so the share login only
 * records the path it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.DataContracts;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.CaptureImage;
using VisuNetCC.Wizards.CaptureImage.Pages;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC.Wizards.General.Pages.FactoryReset;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The capture image wizard: the image names the user's pattern gives each device on the share,
    /// checked, and the auto-run script sent to each device for the user's choices.
    /// </summary>
    public class ImageWizardTests : IDisposable, INetworkShareService
    {
        private readonly WizardProject project = new WizardProject();
        /// <summary>
        /// Built by Devices.Bind with this project and disposed with it; its Replies, keyed by
        /// device id, are filled before the step runs.
        /// </summary>
        private readonly Devices devices;
        /// <summary>
        /// The last server path passed to ConnectToNetworkShare; it stays null until a page
        /// connects.
        /// </summary>
        private string connectedShare;

        public ImageWizardTests()
        {
            devices = Devices.Bind(project);
            // Routes every share connection the wizard makes to ConnectToNetworkShare in this
            // class.
            project.Kernel.Rebind<INetworkShareService>().ToConstant(this);
        }

        public void Dispose() => devices.Dispose(project);

        // The share answers every login (stands for the network; WNetAddConnection2 is Windows only).
        public bool ConnectToNetworkShare(string username, string password, string serverPath) => (connectedShare = serverPath) != null;

        [Fact]
        public async Task CaptureCloneImage_ChecksTheNamesOnTheShare_AndSendsTheDeviceItsScript()
        {
            var a = AddDevice("panel1");
            var b = AddDevice("panel2");
            var share = Directory.CreateDirectory(Path.Combine(project.Dir, "share")).FullName;
            File.WriteAllText(Path.Combine(share, "old_panel2.pfimage"), "image");
            var wizard = WizardProject.Wizard<CaptureImageWizardViewModel>(a, b);
            // Its list initializer runs in the constructor, which Mono can't (page types): set it here.
            typeof(CaptureImageWizardViewModel).GetField("<AutoRunScripts>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wizard, new List<AutoRunScriptWrapper>());

            var targets = await project.Show(wizard, new FactoryResetSelectTargetDevicePageViewModel());
            // Both devices are online, so the page preselects both, in the order the wizard was
            // given.
            Assert.Equal(new[] { a, b }, targets.SelectedDevices.Select(d => d.DeviceId));
            wizard.NextCommand.Execute(null);
            await targets.OnUnloadedBase();

            var type = await project.Show(wizard, new SelectImageTypePageViewModel());
            // With backup off, the script type asserted further down is CaptureCloneImage.
            type.IsBackupImageEnabled = false;
            wizard.NextCommand.Execute(null);
            await type.OnUnloadedBase();

            // What the network share page hands on at Next (its view model names WPF types).
            wizard.AutoRunScripts.ForEach(s => (s.NetworkSharePath, s.NetworkShareUser, s.NetworkSharePasswordPlainText) = (share, "user", "pw"));

            var names = await project.Show(wizard, new ImageNamePageViewModel());
            // The warning is passed as the failure text, so a failing check shows why the name was
            // refused.
            Assert.True(names.IsValid, names.WarningMessage);
            // Loading the name page logs on to the share path set on the scripts above.
            Assert.Equal(share, connectedShare);
            names.ImageName = "same";
            // A name with no placeholder gives both devices the same image name.
            Assert.Equal(Strings.Wizard_CaptureImage_ImageNamePageView_WarningSameName, names.WarningMessage);
            // The lowercase placeholder still resolves to the device name, so panel2 gets
            // old_panel2.pfimage, which already exists on the share.
            names.ImageName = "old_{device_name}";
            Assert.False(names.IsValid);
            Assert.EndsWith("old_panel2.pfimage", names.WarningMessage);
            names.ImageName = "new@{DEVICE_NAME}";
            Assert.False(names.IsValid);
            // The serial numbers from AddDevice differ, so the names differ too: panel1 gets
            // SN-panel1_clone.
            names.ImageName = "{SERIAL_NUMBER}_clone";
            Assert.True(names.IsValid, names.WarningMessage);
            wizard.NextCommand.Execute(null);

            // The task's script step sends the script over the maintenance channel to the device.
            devices.Replies[a] = new DeviceOfflineModel { UpdatedServiceVersion = "3.5", OfflineData = new RMShellInformation { NetworkAdapterInfo = new[] { new NetworkAdapterInformation { Dhcp = true, MacAddress = "00-11" } } } };
            // The first task belongs to device a; Single fails if the title matches no step or
            // more than one.
            var step = wizard.ActionModel.CreateActionTasks().First().Steps.Single(s => s.Title == "Start Auto Run Script");
            var channel = new Channel();
            step.MessageCallback = _ => { };
            // Execute gets the proxy as the maintenance client, a null argument, device a and its
            // script, and the returned Task is awaited.
            await (Task)step.GetType().GetMethod("Execute").Invoke(step, new object[] { channel.GetTransparentProxy(), null, a, wizard.AutoRunScripts[0] });

            Assert.Equal("ExecuteFactoryResetAutoRunScriptV2Async", channel.Call.MethodName);
            var script = (AutoRunScriptDataContract)channel.Call.Args[0];
            Assert.Equal("pw", channel.Call.Args[1]);
            Assert.Equal(AutoRunTypeDataContract.CaptureCloneImage, script.AutoRunType);
            // The image path is the share with a trailing backslash, joined with the resolved name
            // plus .pfimage.
            Assert.Equal(Path.Combine(share + "\\", "SN-panel1_clone.pfimage"), script.ImageFilePath);
            Assert.Equal((share, "user"), (script.NetworkShareParameters.Path, script.NetworkShareParameters.Username));
            Assert.Equal("6.1.0.100", script.ShellVersion);
            Assert.Single(script.NetworkInterfaceDatas);
        }

        /// <summary>
        /// Adds an online device and then replaces its online data, so it carries a shell version,
        /// a serial number of SN- plus the name, and a factory reset version.
        /// </summary>
        private int AddDevice(string name)
        {
            var id = project.AddDevice(name, ConnectionStatus.Online);
            using (var db = project.Db.GetDb())
            {
                var online = db.Devices.Include(d => d.OnlineData).First(d => d.Id == id).OnlineData;
                online.OnlineData = new DeviceOnlineData { ShellVersion = "6.1.0.100", SerialNumber = "SN-" + name, FactoryResetVersion = "6.1.0.10" };
                db.SaveChanges();
            }
            return id;
        }

        /// <summary>The device's maintenance channel: takes the call and accepts it.</summary>
        private class Channel : RealProxy
        {
            /// <summary>
            /// The message of the most recent call, read by the asserts after the step has run.
            /// </summary>
            public IMethodCallMessage Call;

            public Channel() : base(typeof(IRMShell4MaintenanceServiceClient))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                Call = (IMethodCallMessage)msg;
                // Every call completes at once with a finished Task<bool> of true and no out
                // arguments.
                return new ReturnMessage(Task.FromResult(true), null, 0, Call.LogicalCallContext, Call);
            }
        }
    }
}

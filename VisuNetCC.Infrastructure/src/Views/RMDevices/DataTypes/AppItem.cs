/*
 * Wraps the service's app records for the remote-device views and picks a subclass from each
 * record's type suffix. The base constructor and the public Update both store the record and then
 * call the subclass's UpdateAppInfo, which derives ApplicationPath and may adjust the record. The
 * subclasses differ in whether the app can be deleted or edited and in how the path is read.
 */
using System;
using DevExpress.Mvvm;
using System.Windows.Media;
using System.Xml.Linq;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public abstract class AppItem : BindableBase
    {
        #region [Protected members]
        /// <summary>
        /// Each read parses the path string again and returns a new Geometry.
        /// </summary>
        public static Geometry GENERIC_ICON => Geometry.Parse(@"M2,8L2,26 30,26 30,8z M27,3C27.552,3 28,3.448 28,4 28,4.552 27.552,5 27,5 26.448,5 26,4.552 26,4 26,3.448 26.448,3 27,3z M23,3C23.552,3 24,3.448 24,4 24,4.552 23.552,5 23,5 22.448,5 22,4.552 22,4 22,3.448 22.448,3 23,3z M19,3C19.552,3 20,3.448 20,4 20,4.552 19.552,5 19,5 18.448,5 18,4.552 18,4 18,3.448 18.448,3 19,3z M2,2L2,6 30,6 30,2z M0,0L32,0 32,28 0,28z");
        public static Geometry PROCESSEXPLORER_ICON => Geometry.Parse(@"M11.000003,10.999997L11.000003,20.999997 21.000003,20.999997 21.000003,10.999997z M9.0000027,8.9999969L23.000003,8.9999969 23.000003,22.999997 9.0000027,22.999997z M6.0000002,5.9999993L6.0000002,25.999999 26.000001,25.999999 26.000001,5.9999993z M6.0000002,0L7.9999998,0 7.9999998,3.9999995 15,3.9999995 15,0 17,0 17,3.9999995 24,3.9999995 24,0 26.000001,0 26.000001,3.9999995 28.000001,3.9999995 28.000001,7.9999998 32.000001,7.9999998 32.000001,9.9999993 28.000001,9.9999993 28.000001,15 32.000001,15 32.000001,17 28.000001,17 28.000001,22 32.000001,22 32.000001,24 28.000001,24 28.000001,27.999999 26.000001,27.999999 26.000001,31.999999 24,31.999999 24,27.999999 17,27.999999 17,31.999999 15,31.999999 15,27.999999 8.0000002,27.999999 8.0000002,31.999999 6.0000002,31.999999 6.0000002,27.999999 4,27.999999 4,24 0,24 0,22 4,22 4,17 0,17 0,15 4,15 4,9.9999999 0,9.9999999 0,7.9999998 4,7.9999998 4,3.9999995 6.0000002,3.9999995z");

        protected abstract void UpdateAppInfo(AppInformation source);
        protected AppItem(AppInformation source)
        {
            // This runs before the body of any subclass constructor, so UpdateAppInfo must not
            // depend on state that a subclass constructor sets.
            Update(source);
        }
        #endregion

        #region [Public members]
        // Not virtual, and the icons are made when read: the data of an app item stays usable where WPF is not loaded.
        public Geometry Icon => this is AppItemProcessExplorer ? PROCESSEXPLORER_ICON : GENERIC_ICON;

        public abstract bool CanBeDeleted { get; }
        public abstract bool CanBeEdited { get; }

        public static AppItem Create(AppInformation source)
        {
            // The match ignores case and looks only at the end of the type name. For example,
            // "Ns.processexplorerconnection" yields AppItemProcessExplorer.
            string lower = source.Type.ToLower();
            if (lower.EndsWith("GenericAppConnection".ToLower()))
            {
                return new AppItemGeneric(source);
            }
            else if (lower.EndsWith("ProcessExplorerConnection".ToLower()))
            {
                return new AppItemProcessExplorer(source);
            }
            else
            {
                // Callers get null for any other type and must check for it.
                return null;
            }
        }

        public AppInformation ReferencedApp { get; private set; }

        public virtual string ApplicationPath { get; protected set; }

        public void Update(AppInformation source)
        {
            // This must be set before UpdateAppInfo, because the process-explorer override reads
            // ReferencedApp rather than its parameter.
            this.ReferencedApp = source;
            UpdateAppInfo(source);
            RaisePropertyChanged();
        }

        #endregion

    }

    public class AppItemGeneric : AppItem
    {
        public AppItemGeneric(AppInformation source) : base(source)
        {
        }


        public override bool CanBeDeleted => true;
        public override bool CanBeEdited => true;

        protected override void UpdateAppInfo(AppInformation source)
        {
            // XElement.Parse throws if the settings are not well-formed XML. A missing
            // ApplicationPath element leaves the path null.
            var xml = XElement.Parse(source.SettingsXml);
            ApplicationPath = xml.Element("ApplicationPath")?.Value;
        }
    }

    public class AppItemProcessExplorer : AppItem
    {
        public AppItemProcessExplorer(AppInformation source) : base(source)
        {
        }


        public override bool CanBeDeleted => false;
        public override bool CanBeEdited => false;

        protected override void UpdateAppInfo(AppInformation source)
        {
            ApplicationPath = string.Empty;
            // This changes the shared AppInformation object itself, so a null or empty name
            // becomes "Process Explorer" for everyone holding that record.
            if (string.IsNullOrEmpty(ReferencedApp.Name)) ReferencedApp.Name = "Process Explorer";
        }
    }
}

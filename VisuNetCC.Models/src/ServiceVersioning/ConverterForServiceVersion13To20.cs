using System;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 1.3
    /// to version 2.0
    /// </summary>
    public class ConverterForServiceVersion13To20 : ConverterForServiceVersionBase
    {
        /// <summary>
        /// The schema is unchanged between 1.3 and 2.0, so both directions do nothing.
        /// </summary>
        public override Version ConvertsFromVersion => new Version("1.3");

        public override Version ConvertsToVersion => new Version("2.0");

        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
        }

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
        }
    }
}

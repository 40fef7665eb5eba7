/*
 * Plain data holder for a device's offline state: an Id, a dirty flag, three version strings, a
 * synchronization time and an RMShellInformation payload, with no logic of its own.
 */
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Db.Models
{
    public class DeviceOfflineModel
    {
        public int                    Id                         { get; set; }
        public bool                   IsDirty                    { get; set; }
        public string                 LastServiceVersion         { get; set; }
        public string                 LastShellVersion           { get; set; }
        public string                 UpdatedServiceVersion      { get; set; }
        /// <summary>
        /// Nullable, so a record can have no synchronization time at all.
        /// </summary>
        public DateTime?              LastSynchronizationTime    { get; set; }
        public RMShellInformation     OfflineData                { get; set; }
    }
}

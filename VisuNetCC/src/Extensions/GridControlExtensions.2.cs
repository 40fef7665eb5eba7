/*
 * Stores a DevExpress grid's layout as a binary registry value and restores it later. Saving
 * serializes the layout into memory and writes the bytes with Registry.SetValue; restoring reads
 * those bytes back and replays them into the grid.
 */
using System;
using System.IO;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Extensions
{
    public static class GridControlExtensions
    {
        public static void SaveLayoutToRegistry(this GridControl grid, string registryPath, string registryValue)
        {
            // Any failure while serializing or writing the layout is logged as an error and is not
            // passed on to the caller.
            try
            {
                byte[] value;
                using (var stream = new MemoryStream())
                {
                    grid.SaveLayoutToStream(stream);
                    value = stream.ToArray();
                }

                Registry.SetValue(registryPath, registryValue, value);
            }
            catch (Exception e)
            {
                Log.Error("GridControlExtensions", "Could not save grid layout.", e);
            }
        }

        public static void RestoreLayoutFromRegistry(this GridControl grid, string registryPath, string registryValue)
        {
            var value = (byte[])Registry.GetValue(registryPath, registryValue, null);
            // A missing registry key or value leaves the grid's current layout untouched.
            if (value == null)
                return;

            using (var stream = new MemoryStream(value))
            {
                try
                {
                    grid.RestoreLayoutFromStream(stream);
                }
                catch (Exception e)
                {
                    // Unreadable layout data is logged at debug level only, and the grid keeps the
                    // layout it already had.
                    Log.Debug(grid, $"Cannot restore layout from {registryPath}\\{registryValue}", e);
                }
            }
        }
    }
}

/*
 * Saves and restores a DevExpress ribbon's layout through a binary registry value, serializing it
 * to memory on save and replaying the stored bytes on restore.
 */
using System;
using System.IO;
using DevExpress.Xpf.Ribbon;
using Microsoft.Win32;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Extensions
{
    public static class RibbonControlExtensions
    {
        public static void SaveLayoutToRegistry(this RibbonControl control, string registryPath, string registryValue)
        {
            // Saving catches nothing, so serialization or registry errors reach the caller, unlike
            // restoring.
            byte[] value;
            using (var stream = new MemoryStream())
            {
                control.SaveLayout(stream);
                value = stream.ToArray();
            }

            Registry.SetValue(registryPath, registryValue, value);
        }

        public static void RestoreLayoutFromRegistry(this RibbonControl control, string registryPath, string registryValue)
        {
            var value = (byte[])Registry.GetValue(registryPath, registryValue, null);
            // Without a stored value the ribbon keeps the layout it already has.
            if (value == null)
                return;

            using (var stream = new MemoryStream(value))
            {
                try
                {
                    control.RestoreLayout(stream);
                }
                catch (Exception e)
                {
                    // Layout data that cannot be restored is only logged at debug level.
                    Log.Debug(control, $"Cannot restore layout from {registryPath}\\{registryValue}", e);
                }
            }
        }
    }
}

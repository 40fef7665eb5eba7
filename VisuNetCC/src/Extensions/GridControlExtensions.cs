/*
 * Persists a DevExpress grid's layout as a binary registry value and restores it. Neither method
 * throws layout errors to the caller. Save failures are logged as errors, and restore failures are
 * logged at debug level.
 */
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
         try
         {
            byte[] bytes;

            using (var memoryStream = new MemoryStream())
            {
               // The layout is serialized into memory first, so the whole byte array can be
               // written as a single registry value.
               grid.SaveLayoutToStream(memoryStream);
               bytes = memoryStream.ToArray();
            }

            Registry.SetValue(registryPath, registryValue, bytes);
         }
         catch (System.Exception ex)
         {
            Log.Error(nameof(GridControlExtensions), "Could not save grid layout.", ex);
         }
      }

      public static void RestoreLayoutFromRegistry(this GridControl grid, string registryPath, string registryValue)
      {
         // The default of null makes a missing value return null, which skips restoring and leaves
         // the grid's current layout.
         var bytes = (byte[])Registry.GetValue(registryPath, registryValue, null);

         if (bytes == null)
            return;

         using (var memoryStream = new MemoryStream(bytes))
         {
            try
            {
               grid.RestoreLayoutFromStream(memoryStream);
            }
            catch (System.Exception ex)
            {
               Log.Debug(grid, $"Cannot restore layout from {registryPath}\\{registryValue}", ex);
            }
         }
      }
   }
}

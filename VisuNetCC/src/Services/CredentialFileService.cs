/*
 * Reads and writes lists of records as semicolon-delimited CSV with a header row, using invariant
 * culture so numbers and dates look the same on every machine.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper.Configuration;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Services
{
   public class CredentialFileService : ICredentialFileService
   {
      public List<T> ImportItemList<T>(string filePath)
      {
         var csvConfig = this.GetCsvConfig();

         List<T> importedItems = null;
         using (var reader = new StreamReader(filePath))
         using (var csvReader = new CsvHelper.CsvReader(reader, csvConfig))
         {
            // GetRecords is lazy, so ToList must run inside the using blocks, before the reader is
            // disposed.
            importedItems = csvReader.GetRecords<T>().ToList();
         }
         return importedItems;
      }

      public void ExportItemList<T>(List<T> items, string filePath)
      {
         var csvConfig = this.GetCsvConfig();

         // StreamWriter on a path overwrites any existing file.
         using (var writer = new StreamWriter(filePath))
         using (var csvWriter = new CsvHelper.CsvWriter(writer, csvConfig))
         {
            csvWriter.WriteRecords(items);
         }
      }

      private CsvConfiguration GetCsvConfig()
      {
         return new CsvConfiguration(CultureInfo.InvariantCulture)
         {
            Delimiter = ";",
            HasHeaderRecord = true,
         };
      }
   }
}

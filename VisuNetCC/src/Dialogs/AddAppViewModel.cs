/*
 * Builds the list of app templates that can be added to one device. The constructor reads the
 * device's stored offline data through the injected database provider and wraps each template so
 * that it shows a localized name. Templates whose type ends in "ProcessExplorerConnection" are
 * dropped, the rest are sorted by localized name, and the first one is preselected. If the device
 * has no offline data or no template list, AvailableApps stays null and nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Resources;
using VisuNetServiceContracts;

namespace VisuNetCC.Dialogs
{
   [POCOViewModel]
   public class AddAppViewModel : ViewModelBase
   {
      private readonly IDbProvider dbProvider;

      /// <summary>
      /// Pairs a template with the display name that the dialog shows and sorts by.
      /// </summary>
      public class LocalizedAppTemplate
      {
         public AppTemplate Source { get; private set; }

         public LocalizedAppTemplate(AppTemplate source)
         {
            this.Source = source;
         }

         public string LocalizedName
         {
            get
            {
               // Resource keys use underscores instead of dots, so a type "A.B" is looked up as
               // "A_B".
               var name = this.Source.Type.Replace('.', '_');
               // If no resource exists for the key, the key itself is shown rather than an empty
               // name.
               return AppTypes.ResourceManager.GetString(name) ?? name;
            }
         }
      }

      protected AddAppViewModel(int deviceId)
      {
         // Must be set before SetAvailableApps runs, because that method opens the database
         // through it.
         this.dbProvider = IoC.Instance.Get<IDbProvider>();
         SetAvailableApps(deviceId);

         if ((AvailableApps != null) && (AvailableApps.Count > 0))
            SelectedApp = AvailableApps[0];
      }

      public List<LocalizedAppTemplate> AvailableApps { get; private set; }
      public LocalizedAppTemplate SelectedApp { get; set; }

      private void SetAvailableApps(int deviceId)
      {
         var availableAppTypes = new List<AppTemplate>();

         using (var db = this.dbProvider.GetDb())
         {
            // First throws when no device has this id, while the null-conditional chain yields
            // null if the offline data or its template list is missing.
            availableAppTypes = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId)?.OfflineData
                                    ?.OfflineData?.AvailableAppTypes;
         }

         var localizedAppTemplates = new List<LocalizedAppTemplate>();

         if (availableAppTypes == null)
            return;

         foreach (var template in availableAppTypes)
         {
            // The match ignores case, so "x.processexplorerconnection" is dropped as well.
            if (!template.Type.ToLower().EndsWith("ProcessExplorerConnection".ToLower()))
               localizedAppTemplates.Add(new LocalizedAppTemplate(template));
         }

         AvailableApps =
            localizedAppTemplates.OrderBy(profile => profile.LocalizedName).ToList();
      }
   }
}

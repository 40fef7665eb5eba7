/*
 * Contract for the app store: list the updates for a given current version, download a file with
 * progress reports and cancellation, and unpack a zip.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Helper;

namespace VisuNetCC.Infrastructure.Interfaces {
  public interface IAppStoreService {
    Task<List<VisuNetCCUpdate>> GetCCUpdatesAsync(Version currentVersion, CancellationToken token);
    Task DownloadFileFromEDMAsync(string urlAddress, string fileName, Action<DownloadProgress> progressCallback, CancellationToken cancelToken);
    void ExtractZip(string filePath, string destinationPath);
  }
}

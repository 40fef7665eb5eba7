namespace VisuNetCC.Infrastructure.Helper {
  public class DownloadProgress {
    /// <param name="downloadPercentage">Share done, 0 to 1.</param>
    /// <param name="totalSize">Size of the whole download as the app store reports it.</param>
    public DownloadProgress(double downloadPercentage, long totalSize) {
      DownloadPercentage = downloadPercentage;
    }

    public double DownloadPercentage { get; }
  }
}

/*
 * Defines the set of outcomes an update check can report, which CheckUpdateResultHandler receives
 * along with a caller-supplied tag.
 */
namespace AutoUpdaterDotNET
{
    /// <summary>
    /// Result of the update.
    /// </summary>
    public enum UpdateResult
    {
        Updating,

        NotReachedFile,

        ThisLatestVersion,

        SkipVersion,

        OtherError,

        BackgroundThreadEnd,

        UpdateWindowClosed,

        StartupInstaller,
    }
}

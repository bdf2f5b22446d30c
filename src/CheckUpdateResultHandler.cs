namespace AutoUpdaterDotNET
{
    /// <summary>
    /// Represents the method that will handle the result of an update check.
    /// </summary>
    /// <param name="result">The result of the update check.</param>
    /// <param name="tag">User data passed along with the result.</param>
    public delegate void CheckUpdateResultHandler(UpdateResult result, object tag);
}

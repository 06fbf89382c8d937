namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>Image indexes the nodes share.</summary>
    internal static class ImageIndexes
    {
        public const int Log = 7;
    }
}

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>Settings a node keeps by name for its property pages.</summary>
    public interface IPropStorage
    {
        object this[string key] { get; set; }
    }
}

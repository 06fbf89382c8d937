namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>The control of a property page: shows the node's settings and writes them back.</summary>
    public interface IPropControl
    {
        void SetData(IPropStorage propStg);
        void GetData(IPropStorage propStg);
        bool CanApplyChanges();
    }
}

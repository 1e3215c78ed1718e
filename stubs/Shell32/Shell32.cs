// Stand-in for the Shell32 COM interop (Microsoft Shell Controls and Automation): the contracts
// of the called members; the shell object itself comes from the "Shell.Application" ProgID.
namespace Shell32
{
    public interface IShellDispatch
    {
        Folder NameSpace(object vDir);
    }

    public interface Folder
    {
        FolderItem ParseName(string bName);

        string GetDetailsOf(object vItem, int iColumn);
    }

    public interface FolderItem
    {
    }
}

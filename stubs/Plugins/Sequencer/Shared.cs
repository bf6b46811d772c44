// Stand-in for the sequencer library's shared interfaces (namespace JaltaVan.Shared), which the library's own
// IOHelper and OpenFactory classes in 001_Champion/src/JaltaVan/Shared implement.
namespace JaltaVan.Shared
{
    public interface IIOHelper
    {
        bool FileExists(string file);
    }

    public interface IOpen
    {
        void OpenFolderToDisplayFile(string filePath);
    }
}

/*
 * Reads files as bytes or text and checks whether a file exists.
 */
namespace FwLoader.Services.Tools.FileReader
{
    public interface IFileReader
    {
        byte[] ReadBytes(string fileName);

        string ReadText(string fileName);

        bool IsFileExist(string fileName);
    }
}

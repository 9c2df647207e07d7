/*
 * Reads whole files from disk and checks that the file exists first, so a missing file raises
 * FileNotFoundException carrying the file name.
 */
using System.IO;

namespace FwLoader.Services.Tools.FileReader
{
    public class FileReader : IFileReader
    {
        public byte[] ReadBytes(string fileName)
        {
            // File.Exists also returns false for directories and for invalid paths, so these
            // produce the same not-found exception.
            if (!IsFileExist(fileName))
            {
                throw new FileNotFoundException(@"Файл " + fileName + @" не найден.", fileName);
            }
            
            return File.ReadAllBytes(fileName);
        }

        public string ReadText(string fileName)
        {
            if (!IsFileExist(fileName))
            {
                throw new FileNotFoundException(@"Файл " + fileName + @" не найден.", fileName);
            }

            return File.ReadAllText(fileName);
        }

        public bool IsFileExist(string fileName)
        {
            return File.Exists(fileName);
        }
    }
}

/*
 * Contract with one method that maps a file name to a local file path string.
 */
namespace Dortanex.Helpers
{
    public interface IFileHelper
    {
         string GetLocalFilePath(string filename);
    }
}

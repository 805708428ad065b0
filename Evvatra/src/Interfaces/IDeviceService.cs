using System.Collections.Generic;
using System.Threading.Tasks;
using Evvatra.ViewModels;

namespace Evvatra.Interfaces
{
    /// <summary>
    /// Gives a path, writes PositionViewModel rows under a file name returning a string, and writes
    /// XML text.
    /// </summary>
    public interface IDeviceService
    {
        string GetPath();
        Task<string> SaveFile(List<PositionViewModel> csv, string fileName);
        Task SaveXMLFile(string fileName, string content);
    }
}

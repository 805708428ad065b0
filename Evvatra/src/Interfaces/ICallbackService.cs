/*
 * Returns a string result, with two XML format flags that can be set.
 */
namespace Evvatra.Interfaces
{
    public interface ICallbackService
    {
        bool IsXML { get; set; }
        bool IsFileXML { get; set; }
        void ReturnResult(string returnData);
    }
}

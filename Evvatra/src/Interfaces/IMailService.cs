namespace Evvatra.Interfaces
{
    public interface IMailService
    {
        /// <summary>
        /// Opens a mail draft carrying the body and one named attachment.
        /// </summary>
        void OpenEmail(string body, byte[] attachment, string attachmentName);
    }
}

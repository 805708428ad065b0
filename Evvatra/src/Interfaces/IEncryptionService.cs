/*
 * Two-way string transform, plus loading bytes and saving to a string.
 */
namespace Evvatra.Interfaces
{
    public interface IEncryptionService
    {
        string Encrypt(string data);
        string Decrypt(string data);
        byte[] Load();
        string Save();
    }
}

/*
 * Holds an account's first name, last name and user name.
 */
namespace Evvatra.Models
{
    public class AccountInfoViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserName { get; set; }
    }
}

using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>The History search bar; the platform's renderer styles it.</summary>
    public class ExtendedSearchBar : SearchBar
    {
    }
}

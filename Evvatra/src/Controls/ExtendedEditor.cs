using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>The list editors; the platform's renderer styles them, Placeholder is Editor's own.</summary>
    public class ExtendedEditor : Editor
    {
    }
}

using Evvatra.Infrastructure;
using Evvatra.Interfaces;

namespace Evvatra.ViewModels
{
    /// <summary>One sighting's details page. (Finished under its own issue.)</summary>
    public class PlateDetailsViewModel : BaseViewModel
    {
        readonly PositionViewModel position;
        readonly IPlateDetailsHelper helper;
        readonly IDialogManagerService dialogManagerService;

        public PlateDetailsViewModel(PositionViewModel position, IPlateDetailsHelper helper, IDialogManagerService dialogManagerService)
        {
            this.position = position;
            this.helper = helper;
            this.dialogManagerService = dialogManagerService;
        }

        public void CenterMap()
        {
        }
    }
}

namespace Evvatra.ViewModels
{
    /// <summary>
    /// Moves forward or back from, or deletes, a given PositionViewModel.
    /// </summary>
    public interface IPlateDetailsHelper
    {
        void MoveNext(PositionViewModel current);
        void MovePrevious(PositionViewModel current);
        void Delete(PositionViewModel current);
    }
}

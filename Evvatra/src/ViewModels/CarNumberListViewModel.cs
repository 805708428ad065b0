/*
 * Lists every stored sighting of every plate, lets the user search, select, delete and export
 * them, and serves as the helper that the details page calls to step through or delete entries.
 * Each location of each saved plate becomes one PositionViewModel row in the full list.
 * FilteredPlates is a lazily rebuilt, newest-first view of that list, and FilterPlates refreshes
 * it by discarding the cached copy and raising change notifications. Deletions go to the database
 * first and then to both in-memory lists. Export may require an in-app purchase and, on Android,
 * the storage permission before the CSV is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Evvatra.Data;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Models;
using Evvatra.Services;
using Evvatra.Views;
using XLabs.Ioc;

namespace Evvatra.ViewModels
{
    public class CarNumberListViewModel : BaseViewModel, IPlateDetailsHelper
    {
        Command navigateCommand;
        Command updateviewCommand;
        Command editCommad;
        Command deleteCommand;
        Command selectAllCommand;
        Command exportCommand;
        /// <summary>
        /// plates holds every row; filteredPlates is a cache derived from it, where null means it
        /// must be rebuilt on the next read of FilteredPlates.
        /// </summary>
        List<PositionViewModel> plates, filteredPlates;
        string editImage;
        string search;

        public bool showEditMode;
        public bool isProcessing;

        readonly PlateDatabase database;
        readonly IDialogManagerService dialogManagerService;
        readonly IDeviceService deviceService;
        readonly ISettings settings;

        public CarNumberListViewModel(
            PlateDatabase database,
            IDialogManagerService dialogManagerService,
            IDeviceService deviceService,
            ISettings settings)
        {
            this.database = database;
            this.dialogManagerService = dialogManagerService;
            this.deviceService = deviceService;
            this.settings = settings;

            // Flattens plates into sightings, so a plate with three locations becomes three rows
            // that share its Value; plates whose Locations is null add no rows.
            plates = new List<PositionViewModel>(database
                .GetItems()
                .Where(p => p.Locations != null)
                .SelectMany(p => p.Locations
                .Select(l => new PositionViewModel(l, p.Value))));

            // Removing before adding keeps at most one subscription of this instance's handler;
            // the subscription also keeps this view model reachable from the database.
            database.NewPlateArrived -= OnNewPlateArrived;
            database.NewPlateArrived += OnNewPlateArrived;

            editImage = "fa-edit";
            ShowEditMode = false;


        }

        public Command NavigateCommand
        {
            get
            {
                return navigateCommand ??
                        (navigateCommand = new Command<ItemTappedEventArgs>(async args =>
                {
                    // The tapped item is cast with as, so a non-PositionViewModel item reaches
                    // SelectPlate as null.
                    var vm = args.Item as PositionViewModel;
                    await SelectPlate(vm);
                }));
            }
        }

        public Command UpdateViewCommand
        {
            get
            {
                return updateviewCommand ??
                        (updateviewCommand = new Command(() =>
                {

                    // Marshals the refresh to the UI thread, since FilterPlates raises
                    // property-changed notifications for bound views.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        FilterPlates();
                    });
                }));
            }
        }

        public Command EditCommad
        {
            get
            {
                return editCommad ??
                        (editCommad = new Command(() =>
                {
                    ShowEditMode = !ShowEditMode;
                    // Leaving edit mode clears the selection on every row, including rows hidden
                    // by the current search.
                    if (!ShowEditMode)
                    {
                        foreach (var plate in plates)
                        {
                            plate.IsSelected = false;
                        }
                    }
                }));
            }
        }

        public Command SelectAllCommand
        {
            get
            {
                return selectAllCommand ??
                        (selectAllCommand = new Command(() =>
                {
                    // Only rows in the current filtered view are selected, so rows hidden by the
                    // search stay unselected.
                    foreach (var plate in filteredPlates)
                    {
                        plate.IsSelected = true;
                    }
                }));
            }
        }

        public Command DeleteCommand
        {
            get
            {
                return deleteCommand ??
                        (deleteCommand = new Command(async () =>
                {
                    var confirmation = await dialogManagerService.DisplayAlertAsync("Delete", "Are you sure you want to delete selected items?", "OK", "Cancel");
                    if (!confirmation)
                        return;

                    // ToList takes a snapshot because DeletePlate removes items from
                    // filteredPlates, and changing a List while enumerating it throws
                    // InvalidOperationException.
                    foreach (var plate in filteredPlates.Where(p => p.IsSelected).ToList())
                    {
                        DeletePlate(plate);
                    }

                    // The deletions raise no notifications, so the view is rebuilt afterwards from
                    // the now smaller plates list.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        FilterPlates();
                    });
                }));
            }
        }

        public Command ExportCommand
        {
            get
            {
                return exportCommand ??
                        (exportCommand = new Command(async () =>
                {
                    // The flag blocks a second export from starting while one is still awaiting
                    // purchase, permission or file saving, for example after a double tap.
                    if (isProcessing)
                        return;

                    try
                    {
                        isProcessing = true;

                        var dialogService = XLabs.Ioc.Resolver.Resolve<IDialogManagerService>();

                        var purchaseKey = "exportlpr";
                        // The export unlock is bought once and saved in settings; if the purchase
                        // fails or is cancelled, nothing is exported.
                        if (!settings.IsExportEnabled)
                        {
                            var result = await PaymentService.MakePurchase(purchaseKey, dialogService);
                            if (result.Success)
                            {
                                settings.IsExportEnabled = true;
                                await settings.SaveSettings();

                                if (result.ShowSuccessMessage)
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await dialogService.DisplayAlertAsync("Mobile LPR", "Thank you for your purchase!", "OK");
                                    });
                            }
                            else
                                return;

                        }

                        // On Android, storage access must be granted first. If the platform says a
                        // rationale should be shown, the user is told and the export stops;
                        // otherwise the permission is requested and the returned status replaces
                        // the checked one.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                            if (status != PermissionStatus.Granted)
                            {
                                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                                {
                                    await dialogService.DisplayAlertAsync("Error", "Please grand access to storage", "OK");
                                    return;
                                }

                                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

                                if (results.ContainsKey(Permission.Storage))
                                    status = results[Permission.Storage];
                            }

                            if (status != PermissionStatus.Granted)
                            {
                                return;
                            }
                        }

                        try
                        {
                            IsInitializing = true;
                            // Exports the filtered rows, not the full list, so the CSV matches the
                            // current search; a null or empty folder signals failure.
                            string folder = await deviceService.SaveFile(filteredPlates, "LPR.csv");
                            if (!string.IsNullOrEmpty(folder))
                            {
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    await dialogManagerService.DisplayAlertAsync("Export", $"Licence plates are saved to: {folder}. You could open it with Files app on your iPhone or with iTunes on your Mac/PC.", "OK");
                                }
                                else
                                {
                                    await dialogManagerService.DisplayAlertAsync("Export", $"Licence plates are saved to: {folder}.", "OK");
                                }
                            }
                            else
                                await dialogManagerService.DisplayAlertAsync("Error", $"Export failed.", "OK");
                        }
                        finally
                        {
                            // The nested finally blocks reset both flags even if saving or a
                            // dialog throws, so a later export is not blocked.
                            IsInitializing = false;
                        }
                    }
                    finally
                    {
                        isProcessing = false;
                    }

                }));
            }
        }

        public bool ShowEditMode
        {
            get
            {
                return showEditMode;
            }
            set
            {
                showEditMode = value;
                OnPropertyChanged("ShowEditMode");
                // Only iOS swaps the edit button icon between the edit and check-square names.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    EditImage = showEditMode ? "fa-check-square" : "fa-edit";
                }
            }
        }

        /// <summary>
        /// Runs text recognition on each row's image one at a time and overwrites its Text, which
        /// the search filter matches against.
        /// </summary>
        async Task ProcessPlates()
        {
            var cameraService = Resolver.Resolve<ICameraService>();
            foreach (var plate in plates)
            {
                using (MemoryStream ms = new MemoryStream(plate.Location.ImageSource))
                {
                    plate.Text = await cameraService.GetMLText(ms);
                }
            }
        }

        public string Search
        {
            get
            {
                return search;
            }
            set
            {
                // Setting the same value again does nothing, which avoids a needless rebuild of
                // the list.
                if (search == value)
                    return;

                search = value;

                OnPropertyChanged(nameof(Search));

                FilterPlates();
            }
        }

        public string EditImage
        {
            get
            {
                return editImage;
            }
            set
            {
                editImage = value;
                OnPropertyChanged("EditImage");
            }
        }

        public List<PositionViewModel> FilteredPlates
        {
            get
            {
                if (filteredPlates == null)
                {
                    // An empty search keeps all rows; otherwise a row matches when its Text
                    // contains the search case-insensitively, so "ab" matches "XAB12" and rows
                    // with null Text drop out. Both cases sort by DateUTC, newest first.
                    if (string.IsNullOrEmpty(search))
                        filteredPlates =
                            plates
                            .OrderByDescending(p => p.DateUTC)
                            .ToList();
                    else
                        filteredPlates =
                            plates
                            .Where(p => p.Text != null && p.Text.ToLowerInvariant().Contains(search.ToLowerInvariant()))
                            .OrderByDescending(p => p.DateUTC)
                            .ToList();
                }

                return filteredPlates;
            }
        }

        public string PlatesCount
        {
            get
            {
                // Reads the cache field, not FilteredPlates, so the count shows "0 plates" until
                // the list has been built by a read of FilteredPlates.
                if (filteredPlates != null)
                    return $"{filteredPlates.Count} plates";
                return "0 plates";
            }
        }

        public List<PositionViewModel> Plates
        {
            get
            {
                return plates;
            }
        }

        async Task SelectPlate(PositionViewModel viewModel)
        {
            // Passes this as the IPlateDetailsHelper so the details page can call MoveNext,
            // MovePrevious and Delete back on this list.
            var plateDetailsViewModel = new PlateDetailsViewModel(viewModel, this, dialogManagerService);
            var detailsPage = new Views.PlateDetailsView()
            {
                BindingContext = plateDetailsViewModel,
            };

            await Resolver.Resolve<INavigation>().PushAsync(detailsPage);
            // Centering runs after the push completes, once the page is on the navigation stack.
            plateDetailsViewModel.CenterMap();
        }

        public void FilterPlates()
        {
            filteredPlates = null;
            OnPropertyChanged("FilteredPlates");
            OnPropertyChanged("PlatesCount");
        }

        void OnNewPlateArrived(Plate newPlate)
        {
            // The first location of a saved plate (its new sighting) is added, and only to the
            // full list; the filtered list updates on the next FilterPlates call.
            plates.Add(new PositionViewModel(newPlate.Locations.FirstOrDefault(), newPlate.Value));
        }

        public void MoveNext(PositionViewModel current)
        {
            if (filteredPlates is null)
                return;

            // Instead of pushing a page, the top page gets a new binding context, so Back still
            // returns to the list. For example, at index 2 of 5 it shows index 3, and at the last
            // index it does nothing.
            var currentIndex = filteredPlates.IndexOf(current);
            if (currentIndex < filteredPlates.Count - 1)
            {
                var viewmodel = new PlateDetailsViewModel(filteredPlates[currentIndex + 1], this, dialogManagerService);
                Resolver.Resolve<INavigation>().NavigationStack.Last().BindingContext = viewmodel;
                viewmodel.CenterMap();
            }
        }

        public void MovePrevious(PositionViewModel current)
        {
            if (filteredPlates is null)
                return;

            var currentIndex = filteredPlates.IndexOf(current);
            // This mirrors MoveNext: index 0 has no predecessor, so nothing changes.
            if (currentIndex > 0)
            {
                var viewmodel = new PlateDetailsViewModel(filteredPlates[currentIndex - 1], this, dialogManagerService);
                Resolver.Resolve<INavigation>().NavigationStack.Last().BindingContext = viewmodel;
                viewmodel.CenterMap();
            }
        }

        public async void Delete(PositionViewModel current)
        {
            if (filteredPlates is null)
                return;

            var confirmation = await dialogManagerService.DisplayAlertAsync("Delete", "Are you sure you want to delete this item?", "OK", "Cancel");
            if (!confirmation)
                return;

            // Before the row is removed, the page moves to a neighbour: the first row moves
            // forward and any other row moves back. For example, deleting index 0 of 3 shows the
            // old index 1. A single remaining row has no neighbour, so the page is popped once the
            // list is empty.
            if (filteredPlates.Count != 1)
            {
                if (filteredPlates.IndexOf(current) == 0)
                    MoveNext(current);
                else
                    MovePrevious(current);
            }

            DeletePlate(current);
            if (filteredPlates.Count == 0)
                await Resolver.Resolve<INavigation>().PopAsync();
        }

        void DeletePlate(PositionViewModel current)
        {
            // Removes the location from the database and then from both lists; it raises no change
            // notification itself.
            database.DeleteLocation(current.Location);
            filteredPlates.Remove(current);
            plates.Remove(current);
        }
    }
}

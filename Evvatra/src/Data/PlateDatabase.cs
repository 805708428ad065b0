using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Models;

namespace Evvatra.Data
{
    /// <summary>
    /// The stored sightings (Plate with its Locations) and the downloaded online lists, in a
    /// sqlite file in the device's data folder. One instance serves the whole app.
    /// </summary>
    public class PlateDatabase
    {
        /// <summary>Same interval as CameraViewModel's in-memory rule.</summary>
        const int timeIntervalInSec = 60;

        readonly SQLiteConnection database;
        readonly object locker = new object();

        public event Action<Plate> NewPlateArrived;

        public PlateDatabase(IDeviceService deviceService)
        {
            database = new SQLiteConnection(Path.Combine(deviceService.GetPath(), "Plates.db3"));
            database.CreateTable<Plate>();
            database.CreateTable<Location>();
            database.CreateTable<LprFile>();
        }

        public List<Plate> GetItems()
        {
            lock (locker)
                return database.GetAllWithChildren<Plate>();
        }

        public Plate GetItem(string value)
        {
            lock (locker)
                return database.GetAllWithChildren<Plate>(p => p.Value == value).FirstOrDefault();
        }

        /// <summary>
        /// The database decides whether this sighting is stored: not when the plate's last stored
        /// sighting is less than timeIntervalInSec before the new one.
        /// </summary>
        public bool ShouldSave(Plate plate)
        {
            var newest = plate.Locations?.Max(l => l.DateUTC) ?? DateTime.UtcNow;
            lock (locker)
            {
                var last = database.Table<Location>().Where(l => l.PlateId == plate.ID).OrderByDescending(l => l.DateUTC).FirstOrDefault();
                return plate.ID == 0 || last == null || (newest - last.DateUTC).TotalSeconds >= timeIntervalInSec;
            }
        }

        /// <summary>
        /// A new plate is inserted with its Locations; an existing one gets its new Locations.
        /// Either way NewPlateArrived hands the list the saved sighting.
        /// </summary>
        public void SaveItem(Plate plate)
        {
            bool isNew = plate.ID == 0;
            lock (locker)
            {
                if (isNew)
                    database.InsertWithChildren(plate);
                else
                    foreach (var location in plate.Locations.Where(l => l.Id == 0))
                    {
                        location.PlateId = plate.ID;
                        database.Insert(location);
                    }
            }

            NewPlateArrived?.Invoke(plate);
        }

        /// <summary>
        /// Stores the sighting under the plate with this value, inserting that plate first when
        /// none has it (without NewPlateArrived: the sighting is already listed).
        /// </summary>
        public void MoveLocation(Location location, string value)
        {
            lock (locker)
            {
                var plate = database.Table<Plate>().Where(p => p.Value == value).FirstOrDefault();
                if (plate == null)
                {
                    plate = new Plate { Value = value };
                    database.Insert(plate);
                }

                location.PlateId = plate.ID;
                database.Update(location);
            }
        }

        public void DeleteLocation(Location location)
        {
            lock (locker)
                database.Delete(location);
        }

        public LprFile GetLprFile(LprPurposeType purpose)
        {
            lock (locker)
                return database.Table<LprFile>().Where(f => f.PurposeType == (int)purpose).FirstOrDefault();
        }

        /// <summary>Keeps one row per purpose, replaced by each download or cleared to empty.</summary>
        public void SaveLprFile(LprPurposeType purpose, string pushId, byte[] content, FileInfoViewModel fileInfo)
        {
            lock (locker)
            {
                var file = GetLprFile(purpose) ?? new LprFile { PurposeType = (int)purpose };
                file.PuhId = pushId;
                file.Content = content;
                file.Name = fileInfo?.Name;
                file.DateUtc = fileInfo?.DateUtc;
                if (file.Id == 0)
                    database.Insert(file);
                else
                    database.Update(file);
            }
        }
    }
}

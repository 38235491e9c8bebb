/*
 * Manages the tachograph card images held in the local database: it uploads them to the
 * Tachomaster service, saves them to disk and removes uploaded ones in the background.
 * GetAllImages reloads every record into the Images list and returns view models only for the
 * current company code. The single-image upload, save and delete methods look records up in that
 * list, so they see only what the last load returned. The company code is kept in a static field
 * shared by all instances and filled from preferences. A loop started by the constructor reloads
 * and prunes images every ten minutes.
 */
using TMClientWPF.Service;
using TMClientWPF.Models;
using TMClientWPF.ViewModels;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using TMClientWPF.Helpers;
using Microsoft.Win32;
using System.IO;

namespace TMClientWPF.Service
{
    public class DisplayImagesService : IDisplayImagesService, IService
    {
        readonly ILoggingService _logger;
        readonly ITachomasterApiService _tachomasterApiService;
        readonly IAlertService _alertService;
        readonly IPreferencesService _preferencesService;
        readonly IDatabaseService _databaseService;
        readonly IDisplayTimeService _displayTime;
        
        /// <summary>
        /// Cache filled by GetAllImages; when a database read fails it keeps its previous contents.
        /// </summary>
        List<TgCardImg> Images = new List<TgCardImg>();
        static string compCode;

        public DisplayImagesService(ILoggingService logger, IAlertService alertService, ITachomasterApiService tachomasterApiService, IPreferencesService preferencesService, IDatabaseService databaseService, IDisplayTimeService displayTime)
        {
            _logger = logger;
            _displayTime = displayTime;
            StartDeletePoll();
            _tachomasterApiService = tachomasterApiService;
            _alertService = alertService;
            _preferencesService = preferencesService;
            _databaseService = databaseService;
            compCode = _preferencesService.Get("CompCode", "");
        }

        public List<CardImageViewModel> GetAllImages()
        {
            try
            {
                Images = _databaseService.Database.GetAll<TgCardImg>().ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller gets view models built from the
                // old cache instead of an exception.
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, $"Exception thrown in {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            List<CardImageViewModel> formattedImages = new();

            // An empty code is read from preferences again on each load, so a code saved after
            // construction is picked up; a non-empty one is kept as is.
            compCode = string.IsNullOrEmpty(compCode) ? _preferencesService.Get("CompCode", string.Empty) : compCode;

            foreach (TgCardImg image in Images)
            {
                // Records with other company codes stay in the cache but get no view model; the
                // size passed is 0 when a record has no data.
                if (image.CompCode == compCode)
                    formattedImages.Add(new CardImageViewModel(this, _logger, _alertService, _displayTime, image.Id, image.CardOrRegNo, image.FileFormat, image.UploadedToTGM, image.DriverName, image.FileReference, image.CreatedDt, image.FileType, image.FileData?.Length ?? 0));
            }
            return formattedImages;
        }

        public int GetImageCount()
        {
            int ret = 0;

            try
            {
                // Counts pending uploads straight from the database, not the cache, using the
                // company code as last stored; returns 0 if the read throws.
                ret = _databaseService.Database.GetAll<TgCardImg>().Count(t => t.UploadedToTGM == false && t.CompCode == compCode);
            }
            catch (Exception ex)
            {
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, $"Exception thrown in {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return ret;
        }

        public int UploadAllToTGM()
        {
            using (UserJob.Begin("Upload all images"))
            {
                int countOfUploaded = 0;
                IReadOnlyCollection<TgCardImg> image = new List<TgCardImg>();

                try
                {
                    // Reads the database directly and applies no company-code filter, so pending
                    // images of every code are posted one at a time, each blocking on .Result.
                    image = _databaseService.Database.GetAll<TgCardImg>().ToList();
                }
                catch (Exception ex)
                {
                    _logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, $"Exception thrown in {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                }

                foreach (TgCardImg img in image)
                {
                    // Only posts that return true are counted; a failed read leaves the list empty
                    // and the result 0.
                    if (!img.UploadedToTGM)
                        if (_tachomasterApiService.PostToTGM(img.CompCode, img.FileReference, img.FileData, img.Id).Result != false)
                            countOfUploaded++;
                }

                return countOfUploaded;
            }
        }

        public bool UploadToTgm(int id) 
        {
            // Searches only the cache, so an id not loaded by GetAllImages returns false without
            // posting.
            TgCardImg? img = Images.FirstOrDefault(image => image.Id == id);

            if (img == null || img.UploadedToTGM)
                return false;
            else
                return _tachomasterApiService.PostToTGM(img.CompCode, img.FileReference, img.FileData, id).Result;
        }

        public bool UploadToTgm(CardImageViewModel img) 
        {
            TgCardImg? dImage = Images.FirstOrDefault(image => image.Id == img.Id);

            if (dImage == null || dImage.UploadedToTGM)
                return false;

            bool ret = _tachomasterApiService.PostToTGM(dImage.CompCode, dImage.FileReference, dImage.FileData, img.Id).Result;
            // The cached record is marked uploaded after the post, so a repeat call for the same
            // id returns false without posting again.
            dImage.UploadedToTGM = true;

            return ret;
        }

        public FileSaveResult SaveToFile(int id)
        {
            TgCardImg? img = Images.FirstOrDefault(candidate => candidate.Id == id);
            byte[]? fileData = img?.FileData;

            // A missing cached record and an empty byte array both end here as Failed, before any
            // dialog is shown.
            if (fileData == null || fileData.Length == 0)
            {
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Save to file: image {id} has no file data held locally.");
                return FileSaveResult.Failed;
            }

            return SaveToFile(img.FileReference, img.FileData);
        }

        public FileSaveResult SaveToFile(string fileReference, byte[] fileData)
        {
            if (fileData == null || fileData.Length == 0)
            {
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, "Save to file: there is no file data to save.");
                return FileSaveResult.Failed;
            }

            SaveFileDialog dialog = new SaveFileDialog()
            {
                FileName = SuggestFileName(fileReference),
                DefaultExt = ".ddd",
                Filter = "Tacho file (*.ddd)|*.ddd|All files (*.*)|*.*",
            };

            // ShowDialog returns a nullable bool; false and null both count as Cancelled.
            if (dialog.ShowDialog() != true)
                return FileSaveResult.Cancelled;

            return WriteImageToPath(fileData, dialog.FileName);
        }

        internal FileSaveResult WriteImageToPath(byte[] fileData, string path)
        {
            try
            {
                // WriteAllBytes replaces an existing file; any I/O or permission exception is
                // logged and reported as Failed.
                File.WriteAllBytes(path, fileData);
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"Saved a local copy of a tacho file ({fileData.Length} bytes).");
                return FileSaveResult.Saved;
            }
            catch (Exception ex)
            {
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, $"Exception thrown in {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                return FileSaveResult.Failed;
            }
        }

        /// <summary>
        /// For ' C:\cards\abc.txt ' this trims, keeps 'abc.txt' and returns 'abc.ddd'; 'card1'
        /// becomes 'card1.ddd'; a null or blank reference, or one ending in a separator, falls back
        /// to 'tachograph.ddd'.
        /// </summary>
        internal static string SuggestFileName(string? fileReference)
        {
            string? name = string.IsNullOrWhiteSpace(fileReference) ? null : Path.GetFileName(fileReference.Trim());
            return !string.IsNullOrWhiteSpace(name)
                ? Path.ChangeExtension(name, ".ddd")
                : "tachograph.ddd";
        }

        public async Task<bool> DeleteImage(int imgId, bool notifyUser)
        {
            bool imageDeleted = false;
            TgCardImg? img = Images.Where(x => x.Id == imgId).FirstOrDefault();

            try
            {
                _databaseService.DeleteItemFromLocalDb(img);

                if (notifyUser)
                {
                    _alertService.DisplayAlert("Info", "Image removed", "OK");
                }

                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"Deleted image from local database as it has been uploaded. ID: {imgId}. Date Created: {img.CreatedDt}");

                // Reached only when the delete and alert calls did not throw; otherwise the error
                // is logged and false is returned.
                imageDeleted = true;
            }
            catch (Exception ex)
            {
                _logger.Log(Microsoft.Extensions.Logging.LogLevel.Error, $"Exception thrown in {this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
            }

            return imageDeleted;
        }

        private void StartDeletePoll()
        {
            // The loop has no exit condition; each pass prunes and then waits 10 * 60 * 1000 =
            // 600,000 ms, which is ten minutes.
            Task.Factory.StartNew(async () =>
            {
                while (true)
                {
                    DeleteUploadedImages(notifyUser: false);
                    await Task.Delay(10 * 60 * 1000);
                }
            });
        }

        private void DeleteUploadedImages(bool notifyUser)
        {
            // GetAllImages refreshes the cache that DeleteImage searches, so images uploaded since
            // the last load can be found.
            foreach (CardImageViewModel image in GetAllImages())
            {
                if (!image.UploadedToTGM)
                    continue;

                // Deletes uploaded images whose DownloadDate is more than ten minutes before now.
                // DeleteImage contains no await, so it runs to completion before returning its
                // task.
                if (image.DownloadDate < DateTime.Now.AddMinutes(-10))
                {
                    DeleteImage(image.Id, notifyUser);
                }
            }
        }
    }
}

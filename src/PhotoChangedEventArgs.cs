/*
 * Exposes a location-driven wallpaper addin to a WPF host, plus a small event-args type. Start
 * checks the OS and the Flickr key, then creates the Flickr client and a location provider on the
 * options control's dispatcher. It takes a first location report, searches, and arms the timer.
 * After that, location changes and timer ticks both lead to FindNearbyImages, which refills the
 * shared photos array and index, and to UpdateWallpaper, which downloads the next photo to the
 * temp folder and sets it as the desktop wallpaper. Work is marshalled onto the UI dispatcher,
 * Status changes raise StatusUpdated, and bound properties raise PropertyChanged.
 */
using System;
using Contracts;

using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using FlickrNet;
using System.IO;
using System.ComponentModel;
using Windows7.Location;
using System.Windows.Threading;

namespace MefWallpaperAddin
{
  public class PhotoChangedEventArgs : EventArgs
  {
    public Photo Photo { get; set; }
    public Uri Location { get; set; }
  }

    [WpfServiceMetadataAttribute("GeoWallpaperAddin")]
    public class GeoWallpaperAddinImpl : IWpfService, INotifyPropertyChanged
    {
        #region IUtilityAddin implementation

        /// <summary>
        /// The control's handlers cast their DataContext back to this type, so the constructor and
        /// Initialize both point it here.
        /// </summary>
        private GeoWallpaperUserControl _optionsUI = new GeoWallpaperUserControl();

        public event EventHandler StatusUpdated;
        private string _status;
        LocationProvider loc = null;
        Random rnd = new Random();
        /// <summary>
        /// photos holds the last successful search result, and photoIdx is the next entry
        /// UpdateWallpaper will show.
        /// </summary>
        Photo[] photos = null;
        int photoIdx = 0;
        /// <summary>
        /// The callback UpdateWallpaper(object) runs on a thread-pool thread.
        /// </summary>
        Timer updateTimer;
        private string _flickrTags;
        private Photo _lastPhoto;
        private int _autoUpdateInterval;
        private bool _autoUpdateEnabled;
        private Flickr flickr;
        /// <summary>
        /// This is the report the last successful search used; FindNearbyImages() with no argument
        /// searches it again.
        /// </summary>
        private LatLongLocationReport lastLocation;

        public GeoWallpaperAddinImpl()
        {
            Console.WriteLine("GeoWallpaper starting up!");
            
            // Created disarmed; UpdateInterval or UpdateWallpaper arms it.
            updateTimer = new Timer(this.UpdateWallpaper, null, Timeout.Infinite, Timeout.Infinite);
            
            // Loaded through the properties so that bound controls receive PropertyChanged.
            FlickrTags = Properties.Settings.Default.FlickrTags;
            AutoUpdateInterval = Properties.Settings.Default.AutoUpdate;
            AutoUpdateEnabled = Properties.Settings.Default.AutoUpdateEnabled;
            _optionsUI.DataContext = this;
        }

        public UserControl OptionsUserControl
        {
            get { return _optionsUI; } // UI
        }

        public string Name
        {
            get { return "GeoWallpaper"; }
        }

        public Uri AddinIconUri
        {
            get 
            {
                return new Uri(CreateResourceUri("Globe.png"));
            }
        }

        private string CreateResourceUri(string name)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            return string.Format("pack://application:,,,/{0};component/Resources/{1}",
                                          asm.GetName().Name,
                                          name);
        }

        public string Description
        {
            get { return "Updates your wallpaper based on current location (requires Windows 7+)"; }
        }

        public string Author
        {
            get { return "Jane Q. Developer"; }
        }

        public Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public Uri AuthorUri
        {
            get { return new Uri("http://www.addin-author.example/"); }
        }

        public Uri UpdateUri
        {
            get { return new Uri("http://www.addin-author.example/downloads/"); }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                // Only a real change raises StatusUpdated, with null args, so listeners read
                // Status itself.
                if (value != _status)
                {
                    _status = value;
                    if (StatusUpdated != null)
                        StatusUpdated(this, null);
                }
            }
        }

        /// <summary>
        /// Called by the host after all exports contracts have been matched to their imports:
        /// </summary>
        public void Initialize()
        {
            _optionsUI.DataContext = this;
        }


        /// <summary>
        /// An addin can be shut down by the host (if it is managed by the host)
        /// or it can have it's own thread. If it's the latter, then threads can be
        /// started here.
        /// </summary>
        public void Start()
        {
            // Both checks throw before any client, provider or timer state is created.
            if (!EnvironmentSupport.MeetsOrExceeds(PlatformVersion.WINDOWS_7))
            {
                throw new Contracts.UtilityRuntimeException("The GeoWallpaper addin requires Windows 7 or higher to operate");
            }
            if (string.IsNullOrEmpty(Properties.Settings.Default.FlickrKey)
                || string.IsNullOrEmpty(Properties.Settings.Default.FlickrSecret))
            {
                throw new Exception("This application requires a Flickr API key.");
            }
            
            // Invoke blocks Start until the provider and the first search are set up on the UI
            // thread.
            OptionsUserControl.Dispatcher.Invoke((System.Action)delegate
            {
                flickr = new Flickr(Properties.Settings.Default.FlickrKey, Properties.Settings.Default.FlickrSecret);
                if (!string.IsNullOrEmpty(Properties.Settings.Default.AuthToken))
                    flickr.AuthToken = Properties.Settings.Default.AuthToken;
                
                loc = new Windows7.Location.LatLongLocationProvider(10000);
                loc.LocationChanged += new Windows7.Location.LocationChangedEventHandler(loc_LocationChanged);
                // The first report lets a search run without waiting for LocationChanged; a null
                // report leaves lastLocation null, and FindNearbyImages() then does nothing.
                lastLocation = (LatLongLocationReport)(loc.GetReport());
                FindNearbyImages();
                // With auto-update on, this fires the first wallpaper change immediately on a
                // timer thread.
                UpdateInterval();

                Status = "GeoWallpaper is started!";
            });
        }

        void loc_LocationChanged(LocationProvider locationProvider, Windows7.Location.LocationReport newLocation)
        {
            Status = "Got a location";
            // A report of another type becomes null here; the search then fails inside its try and
            // reports through Status.
            FindNearbyImages(newLocation as LatLongLocationReport);
            UpdateWallpaper();
        }

        #endregion

        public void UpdateInterval()
        {
            // Persists the interval and the auto-update choice edited through binding, before the
            // timer is rearmed.
            Properties.Settings.Default.AutoUpdate = AutoUpdateInterval;
            Properties.Settings.Default.AutoUpdateEnabled = AutoUpdateEnabled;
            Properties.Settings.Default.Save();
            // Due time 0 ticks at once, then every interval; for example, 60 gives a period of
            // 60000 ms.
            if (AutoUpdateEnabled)
                updateTimer.Change(0, AutoUpdateInterval * 1000);
            else
                updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        #region Public Properties

        /// <summary>
        /// The setters notify even when the value is unchanged.
        /// </summary>
        public string FlickrTags
        {
            get { return _flickrTags; }
            set { _flickrTags = value; NotifyPropertyChanged("FlickrTags"); }
        }

        public Photo LastPhoto
        {
            get { return _lastPhoto; }
            set { _lastPhoto = value; NotifyPropertyChanged("LastPhoto"); }
        }


        public int AutoUpdateInterval
        {
            get { return _autoUpdateInterval; }
            set { _autoUpdateInterval = value; NotifyPropertyChanged("AutoUpdateInterval"); }
        }

        public bool AutoUpdateEnabled
        {
            get { return _autoUpdateEnabled; }
            set { _autoUpdateEnabled = value; NotifyPropertyChanged("AutoUpdateEnabled"); }
        }

        #endregion

        /// <summary>
        /// Holds the frob from BeginUserAuth until CompleteUserAuth exchanges it for a token.
        /// </summary>
        string tempFrob;
        public void BeginUserAuth()
        {
            tempFrob = flickr.AuthGetFrob();
            // Opens the read-access approval page in the browser, where the user approves before
            // clicking Complete.
            System.Diagnostics.Process.Start(flickr.AuthCalcUrl(tempFrob, AuthLevel.Read));
        }

        public void CompleteUserAuth()
        {
            try
            {
                // On success the token is saved so that Start reuses it; a FlickrException leaves
                // the current token in place.
                var auth = flickr.AuthGetToken(tempFrob);
                flickr.AuthToken = auth.Token;
                Properties.Settings.Default.AuthToken = flickr.AuthToken;
                Properties.Settings.Default.Save();
                Status = "Flickr authorization successful";
            }
            catch (FlickrNet.FlickrException ex)
            {
                System.Windows.Forms.MessageBox.Show("Authentication did not succeed (" + ex.Message + ").  Please try again if you wish.");
            }
        }

        public void FindNearbyImages()
        {
            if (lastLocation != null)
            {
                // Does nothing until some location is known.
                OptionsUserControl.Dispatcher.Invoke((System.Action)delegate
                {
                    FindNearbyImages(lastLocation);
                });
            }
        }

        public void FindNearbyImages(LatLongLocationReport location)
        {
            try
            {
                PhotoSearchOptions searchOptions = new PhotoSearchOptions();
                searchOptions.Tags = FlickrTags;
                // AnyTag matches photos carrying any one of the space-separated tags near the
                // given point.
                searchOptions.TagMode = FlickrNet.TagMode.AnyTag;
                searchOptions.Latitude = (float)location.Latitude;
                searchOptions.Longitude = (float)location.Longitude;
                searchOptions.Extras = PhotoSearchExtras.OwnerName; 

                photos = flickr.PhotosSearch(searchOptions).PhotoCollection;

                // Tags are saved only after a search succeeds.
                Properties.Settings.Default.FlickrTags = FlickrTags;
                Properties.Settings.Default.Save();

                // Any photo may be the starting index; an empty result gives 0, and UpdateWallpaper
                // then reports that no photos were found.
                photoIdx = rnd.Next(0, photos.Length);

                // Set only on success, so a failed search at a new point keeps the old location.
                lastLocation = location;
            }
            catch (Exception e)
            {
                Status = "Flickr exception: " + e.Message;
            }

        }

        public void UpdateWallpaper(object unused)
        {
            // The timer thread blocks here until the UI thread finishes the update.
            OptionsUserControl.Dispatcher.Invoke((System.Action)UpdateWallpaper);
        }


        public void UpdateWallpaper()
        {
            // Disarmed during the download so that ticks cannot overlap; the finally block rearms
            // it.
            updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
            try
            {
                if (photos != null && photos.Length > 0)
                {
                    Photo p = photos[photoIdx];
                    // With 3 photos, showing index 2 moves photoIdx to 3, which wraps to 0.
                    if ((++photoIdx) == photos.Length)
                        photoIdx = 0;

                    var tempPath = System.IO.Path.GetTempPath();
                    // Naming by id and secret lets a photo already downloaded be reused from the
                    // temp folder without another request.
                    var destPath = p.PhotoId + "_" + p.Secret + ".jpg";
                    var completePath = System.IO.Path.Combine(tempPath, destPath);
                    if (!System.IO.File.Exists(completePath))
                    {
                        var sizes = flickr.PhotosGetSizes(p.PhotoId);
                        // Takes the last entry of the size list as the source to download.
                        var photoUrl = sizes.SizeCollection[sizes.SizeCollection.Length - 1].Source;
                        var stream = flickr.DownloadPicture(photoUrl);
                        // Copies to a .part file that takes the final name only once complete, so
                        // a failed copy is never reused; Move throws if the file already exists.
                        var partPath = completePath + ".part";
                        var fs = new System.IO.FileStream(partPath, System.IO.FileMode.Create);
                        try
                        {
                            StreamEx.CopyTo(stream, fs);
                        }
                        finally
                        {
                            fs.Close();
                            stream.Close();
                        }
                        System.IO.File.Move(partPath, completePath);
                    }
                    Status = "Now showing '" + p.Title + "' by " + p.OwnerName;
                    LastPhoto = p;
                    // Fit writes WallpaperStyle "6" to the registry before the system call applies
                    // the file.
                    Wallpaper.SetWallpaper(completePath, WallpaperStyle.Fit);
                }
                else
                    Status = "No photos found for this location";
            }
            catch (Exception e)
            {
                Status = "Error updating wallpaper: " + e.Message;
            }
            finally
            {
                // Rearms with due time equal to the period, so the next change comes one interval
                // after this update ends; when disabled, it stays stopped.
                if (AutoUpdateEnabled)
                    updateTimer.Change(AutoUpdateInterval * 1000, AutoUpdateInterval * 1000);
            }
        }

        public void Stop()
        {
            // An update already running still completes; only future ticks stop.
            updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // Start makes a new provider, so the old one must no longer search and set wallpapers.
            if (loc != null)
                loc.LocationChanged -= loc_LocationChanged;
            Status = "GeoWallpaper Stopped";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

    }
}

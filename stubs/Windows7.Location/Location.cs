// Stand-in for the Windows 7 Sensor and Location library, which wraps a location sensor that this
// machine lacks. The sensor's position is the "latitude longitude" text in the file that the
// environment variable GEO_LOCATION_FILE names; sample-location.txt beside this file is one.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Windows7.Location
{
    public class LocationReport
    {
    }

    public class LatLongLocationReport : LocationReport
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public delegate void LocationChangedEventHandler(LocationProvider locationProvider, LocationReport newLocation);

    public abstract class LocationProvider
    {
        public event LocationChangedEventHandler LocationChanged;

        public abstract LocationReport GetReport();

        protected void OnLocationChanged(LocationReport newLocation)
        {
            var handler = LocationChanged;
            if (handler != null)
                handler(this, newLocation);
        }
    }

    public class LatLongLocationProvider : LocationProvider
    {
        LatLongLocationReport lastReport;
        Timer pollTimer;

        /// <summary>
        /// Reads the position file again every reportInterval milliseconds.
        /// </summary>
        public LatLongLocationProvider(uint reportInterval)
        {
            pollTimer = new Timer(Poll, null, reportInterval, reportInterval);
        }

        public override LocationReport GetReport()
        {
            lastReport = ReadPosition();
            return lastReport;
        }

        void Poll(object state)
        {
            var report = ReadPosition();
            if (report != null && (lastReport == null
                || report.Latitude != lastReport.Latitude || report.Longitude != lastReport.Longitude))
            {
                lastReport = report;
                OnLocationChanged(report);
            }
        }

        static LatLongLocationReport ReadPosition()
        {
            var path = Environment.GetEnvironmentVariable("GEO_LOCATION_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            var parts = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            double latitude, longitude;
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                return null;
            return new LatLongLocationReport { Latitude = latitude, Longitude = longitude };
        }
    }
}

// Stand-in for the FlickrNet library and the Flickr service, neither of which can be had here,
// written from the GeoWallpaper add-in's calls. Photos come from the XML catalogue that the
// environment variable FLICKR_CATALOG names (sample/catalog.xml beside this file is one). Sign-in
// is not rebuilt: frobs and tokens are made up by the client itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace FlickrNet
{
    public enum TagMode
    {
        AnyTag
    }

    [Flags]
    public enum PhotoSearchExtras
    {
        None = 0,
        OwnerName = 1
    }

    public enum AuthLevel
    {
        Read
    }

    public class FlickrException : Exception
    {
        public FlickrException(string message)
            : base(message)
        {
        }
    }

    public class PhotoSearchOptions
    {
        public string Tags { get; set; }
        public TagMode TagMode { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public PhotoSearchExtras Extras { get; set; }
    }

    public class Photo
    {
        public string PhotoId { get; set; }
        public string Secret { get; set; }
        public string Title { get; set; }
        public string OwnerName { get; set; }
        public string WebUrl { get; set; }
    }

    public class Photos
    {
        public Photo[] PhotoCollection { get; set; }
    }

    public class Size
    {
        public string Source { get; set; }
    }

    public class Sizes
    {
        public Size[] SizeCollection { get; set; }
    }

    public class Auth
    {
        public string Token { get; set; }
    }

    public class Flickr
    {
        // Flickr's default radius for a search around a point.
        const double SearchRadiusKm = 5;
        const double EarthRadiusKm = 6371;

        string apiKey;
        HashSet<string> issuedFrobs = new HashSet<string>();

        public Flickr(string apiKey, string sharedSecret)
        {
            this.apiKey = apiKey;
        }

        public string AuthToken { get; set; }

        /// <summary>
        /// The catalogue's photos that carry any of the tags and lie within the search radius.
        /// </summary>
        public Photos PhotosSearch(PhotoSearchOptions options)
        {
            var tags = (options.Tags ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var found = from p in Catalogue()
                        where ((string)p.Attribute("tags")).Split(' ').Intersect(tags, StringComparer.OrdinalIgnoreCase).Any()
                            && DistanceKm(options.Latitude, options.Longitude, (double)p.Attribute("latitude"), (double)p.Attribute("longitude")) <= SearchRadiusKm
                        select new Photo
                        {
                            PhotoId = (string)p.Attribute("id"),
                            Secret = (string)p.Attribute("secret"),
                            Title = (string)p.Attribute("title"),
                            OwnerName = (options.Extras & PhotoSearchExtras.OwnerName) != 0 ? (string)p.Attribute("owner") : null,
                            WebUrl = ImageUri(p)
                        };
            return new Photos { PhotoCollection = found.ToArray() };
        }

        /// <summary>
        /// The sizes of a photo, largest last; the catalogue holds one image a photo.
        /// </summary>
        public Sizes PhotosGetSizes(string photoId)
        {
            var photo = Catalogue().FirstOrDefault(p => (string)p.Attribute("id") == photoId);
            if (photo == null)
                throw new FlickrException("Photo not found: " + photoId);
            return new Sizes { SizeCollection = new[] { new Size { Source = ImageUri(photo) } } };
        }

        public Stream DownloadPicture(string url)
        {
            return new WebClient().OpenRead(url);
        }

        public string AuthGetFrob()
        {
            var frob = Guid.NewGuid().ToString("N");
            issuedFrobs.Add(frob);
            return frob;
        }

        public string AuthCalcUrl(string frob, AuthLevel authLevel)
        {
            return "https://www.flickr.com/services/auth/?api_key=" + Uri.EscapeDataString(apiKey)
                + "&perms=" + authLevel.ToString().ToLowerInvariant() + "&frob=" + frob;
        }

        /// <summary>
        /// Exchanges a frob that this client issued, once, for a new token.
        /// </summary>
        public Auth AuthGetToken(string frob)
        {
            if (!issuedFrobs.Remove(frob))
                throw new FlickrException("Invalid frob");
            return new Auth { Token = Guid.NewGuid().ToString("N") };
        }

        static IEnumerable<XElement> Catalogue()
        {
            var path = Environment.GetEnvironmentVariable("FLICKR_CATALOG");
            if (string.IsNullOrEmpty(path))
                throw new FlickrException("No photo catalogue: set FLICKR_CATALOG to its path");
            if (!File.Exists(path))
                throw new FlickrException("Photo catalogue not found: " + path);
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            var photos = XDocument.Load(path).Root.Elements("photo").ToList();
            // Image paths are relative to the catalogue.
            foreach (var p in photos)
                p.SetAttributeValue("image", Path.Combine(folder, (string)p.Attribute("image")));
            return photos;
        }

        static string ImageUri(XElement photo)
        {
            return new Uri((string)photo.Attribute("image")).AbsoluteUri;
        }

        static double DistanceKm(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double toRadians = Math.PI / 180;
            double a = Math.Pow(Math.Sin((latitude2 - latitude1) * toRadians / 2), 2)
                + Math.Cos(latitude1 * toRadians) * Math.Cos(latitude2 * toRadians)
                * Math.Pow(Math.Sin((longitude2 - longitude1) * toRadians / 2), 2);
            return 2 * EarthRadiusKm * Math.Asin(Math.Sqrt(a));
        }
    }
}

// Stand-in for the host program's contract assembly, which is not available here: only what the
// GeoWallpaper add-in implements, throws and is exported through.
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Contracts
{
    /// <summary>
    /// What a host program asks of a WPF add-in it loads through MEF.
    /// </summary>
    public interface IWpfService
    {
        UserControl OptionsUserControl { get; }
        string Name { get; }
        Uri AddinIconUri { get; }
        string Description { get; }
        string Author { get; }
        Version Version { get; }
        Uri AuthorUri { get; }
        Uri UpdateUri { get; }
        string Status { get; }
        event EventHandler StatusUpdated;
        void Initialize();
        void Start();
        void Stop();
    }

    /// <summary>
    /// Exports the class it marks as an IWpfService, with its name as metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class WpfServiceMetadataAttribute : ExportAttribute
    {
        public WpfServiceMetadataAttribute(string name)
            : base(typeof(IWpfService))
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class UtilityRuntimeException : Exception
    {
        public UtilityRuntimeException(string message)
            : base(message)
        {
        }
    }
}

// The shortest host that does a host program's part for the GeoWallpaper add-in: it loads the
// add-ins in its own folder through MEF, shows the options in a window, and starts and stops them.
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Media.Imaging;
using Contracts;

namespace Host
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var app = new Application();
            var container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory));
            var addin = container.GetExportedValue<IWpfService>();
            addin.Initialize();

            Console.WriteLine(addin.Description);
            Console.WriteLine("by " + addin.Author + " (" + addin.AuthorUri + "), updates at " + addin.UpdateUri);
            addin.StatusUpdated += (sender, e) => Console.WriteLine(addin.Status);

            var window = new Window
            {
                Title = addin.Name + " " + addin.Version,
                Icon = new BitmapImage(addin.AddinIconUri),
                Content = addin.OptionsUserControl,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            window.ContentRendered += (sender, e) =>
            {
                try
                {
                    addin.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(window, ex.Message, addin.Name);
                }
            };
            window.Closed += (sender, e) => addin.Stop();
            app.Run(window);
        }
    }
}

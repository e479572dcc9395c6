/*
 * Resolves the brand from the shared container when built, lists the brand links that are set, and
 * opens a chosen link through the shell.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using Teltonika.WPF.Base;
using Unity;

namespace FMB.Configurator.FloatingComponents.Components.Info
{
    /// <summary>
    /// The Info panel: the brand's title and the links it sets; a link opens in the browser.
    /// </summary>
    public class InfoViewModel : ViewModel
    {
        public InfoViewModel()
        {
            Brand = DependencyFactory.Container.Resolve<IApplyBrand>();
            OpenLink = new RelayCommand<string>(link => Process.Start(new ProcessStartInfo(link) { UseShellExecute = true }));
        }

        public IApplyBrand Brand { get; }

        /// <summary>
        /// Rebuilt on every read in this fixed order; a brand that sets only its web and wiki links
        /// yields two links.
        /// </summary>
        public IEnumerable<string> Links =>
            new[] { Brand.BrandWeb, Brand.BrandWiki, Brand.BrandCrowd, Brand.BrandFacebook, Brand.BrandInstagram, Brand.BrandYoutube, Brand.BrandLinkedIn, Brand.BrandTwitter }
                .Where(link => !string.IsNullOrEmpty(link));

        public RelayCommand<string> OpenLink { get; }
    }
}

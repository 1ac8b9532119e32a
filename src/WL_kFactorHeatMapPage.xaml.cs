/*
 * Code-behind for a page that only loads its XAML layout; it defines no heat-map logic.
 */
using System.Windows.Controls;
using System.Windows.Media.Effects;
using static TalveVio.WL_kFactorHeatMapPage;
using System.Runtime.CompilerServices;
using System.Windows.Media.Media3D;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_kFactorHeatMapPage.xaml
    /// </summary>
    public partial class WL_kFactorHeatMapPage : Page
    {
        public WL_kFactorHeatMapPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}

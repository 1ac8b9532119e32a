/*
 * Code-behind for the plot user control. Its constructor only loads the layout defined in XAML
 * through InitializeComponent. The nested model class pairs a series title with a LiveCharts
 * collection of double values and holds no other logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Definitions.Charts;
using LiveCharts.Wpf;
using System.Windows.Forms;
using System.Timers;
using LiveCharts.Definitions.Series;
using LiveCharts.Helpers;
using System.Runtime.CompilerServices;
using u8 = System.Byte;
using TalveVio.Properties;
using Microsoft.Win32;


namespace TalveVio
{
    /// <summary>
    /// Lógica de interacción para App_Plot_UserControl.xaml
    /// </summary>
    public partial class App_Plot_UserControl : System.Windows.Controls.UserControl
    {
        public class ChartSeriesModel
            {
                public string Title { get; set; }
                public ChartValues<double> Values { get; set; }
            }

        public App_Plot_UserControl()
        {
            
            InitializeComponent();
        }
    }
}

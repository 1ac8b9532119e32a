using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Imports XY channel profile from CSV
    /// </summary>
    class WL_ProfileCsvImportExport {

        // Import from CSV
        public WL_ProfileCsvImportPreviewWindow ReadCsv(int tableIndex, string unit, string fw, WL_ChannelProfilePage profilePage) {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "CSV Files (*.csv)|*.csv";

            if (ofd.ShowDialog() == true) {
                profilePage.EmptyTable(profilePage.stackpanel_coordinates);

                string fileName = Path.GetFileName(ofd.FileName);
                string filePath = Path.GetDirectoryName(ofd.FileName) + "\\" + fileName;
                // x and y always advance together. Both count the valid rows, which are stored at
                // the start of the arrays.
                int x = 0, y = 0;
                string[] lines = new string[0];

                try {

                    // Get all file lines
                    lines = File.ReadAllLines(filePath);

                } catch {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_the_file") + " " + fileName + " " + App_LocalizationProvider.GetLocalizedString("t_is_in_use"));
                    mw.Effect = null;

                    return null;
                }

                // Sized for every line. Only the first x entries are filled, so they are copied
                // into exact-length arrays before use.
                double[] xValues = new double[lines.Length];
                double[] yValues = new double[lines.Length];
                x = ReadXYValues(lines, xValues, yValues);
                y = x;

                // The preview shows the first, second and last pair, so a profile needs two points.
                if (x < 2) {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_file_not_in_correct_format_for_import"));
                    mw.Effect = null;

                    return null;
                }

                // Get all points
                PointCollection points = new PointCollection();
                for (int i = 0; i < x; i++) {
                    Point point = new Point();
                    point.X = xValues[i];
                    point.Y = yValues[i];
                    points.Add(point);
                }

                // More than 128 points
                if (points.Count > MaxPoints) {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_more_than_128_points"));
                    mw.Effect = null;

                    mw.Activate();

                    // Uses the largest distance from any point to the chord between the first and
                    // last points as the scale. Epsilon is 1/1000 of it, e.g. a max distance of 50
                    // gives an epsilon of 0.05.
                    double maxDistance = -1;
                    for (int i = 1; i < points.Count - 1; i++) {
                        double distance = WL_DouglasPeucker.pointToLineDistance(points[i], points[0], points[points.Count - 1]);
                        if (distance > maxDistance) {
                            maxDistance = distance;
                        }
                    }

                    double sliderMax = 1000;

                    int backupCount = points.Count;

                    double epsilon = maxDistance / sliderMax;
                    PointCollection newPoints = points;
                    // Simplifies the previous result again, raising epsilon by the same step each
                    // pass, until at most 128 points remain.
                    while (backupCount > MaxPoints) {
                        newPoints = WL_DouglasPeucker.douglasPeucker(newPoints, epsilon);
                        backupCount = newPoints.Count;
                        epsilon += maxDistance / sliderMax;
                    }

                    double[] newXValues = new double[newPoints.Count];
                    double[] newYValues = new double[newPoints.Count];
                    for (int i = 0; i < newPoints.Count; i++) {
                        newXValues[i] = newPoints[i].X;
                        newYValues[i] = newPoints[i].Y;
                    }

                    return new WL_ProfileCsvImportPreviewWindow(newXValues, newYValues, unit, profilePage);
                } else {

                    // Copies only the parsed rows so the preview gets no trailing zeros from
                    // skipped lines.
                    double[] outXValues = new double[x];
                    double[] outYValues = new double[y];

                    for (int i = 0; i < x; i++) {
                        outXValues[i] = xValues[i];
                        outYValues[i] = yValues[i];
                    }

                    return new WL_ProfileCsvImportPreviewWindow(outXValues, outYValues, unit, profilePage);
                }
            }

            return null;
        }

        /// <summary>
        /// Puts the valid x/y pairs of the lines at the start of xValues and yValues (each at
        /// least as long as lines) and returns how many there are.
        /// </summary>
        public static int ReadXYValues(string[] lines, double[] xValues, double[] yValues) {
            int x = 0, y = 0;
            // Only the first line decides the delimiter. ';', tab, '|' and '#' are checked in
            // that order, and ',' is the fallback. An empty file has no pairs.
            string delimitier = GetDelimiter(lines.Length > 0 ? lines[0] : "");

            // Get valid x and y values from the file
            for (int i = 0; i < lines.Length; i++) {
                // Lines with fewer than two fields, or with fields that are not numbers (such
                // as a header row), are skipped.
                string[] xyString = lines[i].Split(new string[] { delimitier }, System.StringSplitOptions.None);

                // If x and y add new value
                if (xyString.Length > 1 && App_RegexFloatMatch.IsFloat(xyString[0], out double xVal) && App_RegexFloatMatch.IsFloat(xyString[1], out double yVal)) {
                    xValues[x] = xVal;
                    yValues[y] = yVal;
                    x++;
                    y++;
                }
            }

            return x;
        }

        // Get delimiter from the first line
        private static string GetDelimiter(string firstLine) {
            List<string> delimitiers = new List<string>();
            delimitiers.Add(";");
            delimitiers.Add("\t");
            delimitiers.Add("|");
            delimitiers.Add("#");

            List<string> defDel = new List<string> { "," };

            foreach (string del in delimitiers) {
                if (firstLine.Contains(del)) {
                    return del;
                }
            }

            return defDel[0];
        }

        // Get delimiter from the first line
        private string GetDelimiter(StreamReader reader) {
            List<string> delimitiers = new List<string>();
            delimitiers.Add(";");
            delimitiers.Add("\t");
            delimitiers.Add("|");
            delimitiers.Add("#");

            List<string> defDel = new List<string> { "," };

            string line = reader.ReadLine();
            // reset the stream reader pointer and invalitade all buffers
            reader.BaseStream.Position = 0;
            reader.DiscardBufferedData();

            foreach (string del in delimitiers) {
                if (line.Contains(del)) {
                    return del;
                }
            }

            return defDel[0];
        }

        /// <summary>
        /// The warning text key also refers to 128, so it must change along with this value.
        /// </summary>
        private int MaxPoints = 128;

        private App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

    }
}

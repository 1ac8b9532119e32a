/*
 * Reads a CSV file the user picks into at most 128 number pairs and hands them to a
 * CsvImportPreviewWindow for the given ChannelProfilePage. ReadCsv shows the file dialog and
 * clears the page's coordinate table. It then reads every line, splits each one on a delimiter
 * that GetDelimiter picks from the first line, and keeps the lines whose first two fields parse as
 * floats through RegexFloatMatch. Each message box is shown while the main window is blurred, and
 * a failed read or too few points ends with a null return.
 */
using System;
using System.IO;
using CsvHelper;
using System.Windows;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using System.Collections.Generic;

namespace TalveVio
{
    class ProfileCsvImportExport
    {
        /// <summary>
        /// Upper limit on kept points; ReadCsv stops at this count, so its 128-slot buffers must
        /// stay at least this large.
        /// </summary>
        private int MaxPoints = 128;

        private MainWindow mw = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Returns null if the dialog is cancelled, the file cannot be read or holds fewer than two
        /// points. Otherwise it returns a preview holding only the parsed rows. tableIndex and fw
        /// are not read here.
        /// </summary>
        public CsvImportPreviewWindow ReadCsv(int tableIndex, string unit, string fw, ChannelProfilePage profilePage)
        {
            double[] xValues = new double[128];
            double[] yValues = new double[128];

            OpenFileDialog theDialog = new OpenFileDialog
            {
                Filter = "CSV Files (*.csv)|*.csv"
            };

            //Opens the windows dialog box for choosing file
            if (theDialog.ShowDialog() == true)
            {
                // Clear the current table

                profilePage.EmptyTable(profilePage.stackpanel_coordinates);

                // The coordinate table was emptied just above, before the file is read, so it
                // stays empty when reading or parsing fails.
                string fileName = Path.GetFileName(theDialog.FileName);
                string filePath = Path.GetDirectoryName(theDialog.FileName) + "\\" + fileName;

                int rowCounter = 0;
                string[] lines = new string[128];

                try
                {
                    lines = File.ReadAllLines(filePath);
                }
                catch
                {
                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("",
                        "The file " + fileName + " is in use! \n\nPlease close the file and try again.");
                    mw.Effect = null;
                    return null;
                }

                // An empty file keeps the comma default, yields no rows and gets the format
                // message.
                string delimiter = lines.Length > 0 ? GetDelimiter(lines[0]) : ",";

                for (int i = 0; i < lines.Length; i++)
                {
                    string[] values = lines[i].Split(new string[] {delimiter}, StringSplitOptions.None);

                    // Lines with fewer than two fields, or a non-numeric first or second field,
                    // are skipped, so a header drops out and extra columns are ignored. Example
                    // with ';': 'x;y' is skipped and '0;1.5' keeps (0, 1.5).
                    if (values.Length > 1 &&
                        RegexFloatMatch.IsFloat(values[0], out double doubleValue) &&
                        RegexFloatMatch.IsFloat(values[1], out double doubleValue1))
                    {
                        xValues[rowCounter] = doubleValue;
                        yValues[rowCounter] = doubleValue1;
                        rowCounter++;
                    }

                    // Checked after every line, so the counter never passes MaxPoints and the
                    // writes above stay inside the buffers; the notice also appears when the file
                    // holds exactly MaxPoints points.
                    if (rowCounter == MaxPoints)
                    {
                        mw.Effect = new BlurEffect();
                        MessageBoxWindow.Show("",
                            "Only " + MaxPoints + " points are supported currently. Other points will be discarded.");
                        mw.Effect = null;
                        mw.Activate();
                        break;
                    }
                }

                // The preview shows the first, second and last pair, so a profile needs two points.
                if (rowCounter < 2)
                {
                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "The file is not in the correct format for import.");
                    mw.Effect = null;
                    return null;
                }

                if (rowCounter <= MaxPoints)
                {
                    // Copies only the kept rows into arrays of exact length, so the preview never
                    // sees the zero-filled tail of the buffers.
                    double[] xValues1 = new double[rowCounter];
                    double[] yValues1 = new double[rowCounter];

                    for (int i = 0; i < rowCounter; i++)
                    {
                        xValues1[i] = xValues[i];
                        yValues1[i] = yValues[i];
                    }

                    return new CsvImportPreviewWindow(xValues1, yValues1, unit, profilePage);
                }
            }

            return null;
        }


        /// <summary>
        /// Returns the first of ';', tab, '|' and '#' found in the line, tried in that order, else
        /// ','. Example: '1,5;2,0' gives ';', so decimal commas stay inside fields; '1.5,2' gives
        /// ','.
        /// </summary>
        private string GetDelimiter(string firstLine)
        {
            List<String> listDelimiters = new List<string>();
            listDelimiters.Add(";");
            listDelimiters.Add("\t");
            listDelimiters.Add("|");
            listDelimiters.Add("#");

            List<string> delimiterDefault = new List<string>
            {
                ","
            };

            foreach (string delimiter in listDelimiters)
            {
                if (firstLine.Contains(delimiter))
                {
                    return delimiter;
                }
            }

            return delimiterDefault[0];
        }

        /// <summary>
        /// Makes the same choice from the first line of the reader's stream and then restarts the
        /// reader at the beginning; the stream must be seekable and hold at least one line.
        /// </summary>
        private string GetDelimiter(StreamReader reader)
        {
            List<String> listDelimiters = new List<string>();
            listDelimiters.Add(";");
            listDelimiters.Add("\t");
            listDelimiters.Add("|");
            listDelimiters.Add("#");

            List<string> delimiterDefault = new List<string>
            {
                ","
            };

            string firstLine = reader.ReadLine();
            // Rewinding alone is not enough, because the reader still buffers text it already
            // read; discarding it makes the next read start at the first line.
            reader.BaseStream.Position = 0;
            reader.DiscardBufferedData();

            foreach (string delimiter in listDelimiters)
            {
                if (firstLine.Contains(delimiter))
                {
                    return delimiter;
                }
            }

            return delimiterDefault[0];
        }
    }
}

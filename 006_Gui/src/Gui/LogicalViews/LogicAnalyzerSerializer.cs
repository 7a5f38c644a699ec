/*
 * Saves logic analyzer panes to a semicolon-separated CSV file and rebuilds panes from such a
 * file. Export writes four header rows whose first cell is empty, then one row per sampled time
 * with each pane's value. Import reads that layout back: header rows go in order to one
 * PaneConstructorData per pane, data rows fill its value list and give the start time, end time
 * and sample interval, and the finished panes are returned in an ImportData. Failures are reported
 * through error dialogs instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeldaRo.Simulation;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.LogicalViews
{
    class LogicAnalyzerSerializer
    {
        public void ExportAsCsv(string fileName, LogicAnalyzer logicAnalyzer, List<LogicAnalyzerPane> panes)
        {
            try
            {
                var sb = new StringBuilder();
                // Each header row starts with an empty cell so the importer can tell it from a
                // data row; this first row holds hash codes, which import skips.
                sb.AppendFormat(";{0}\n", string.Join(";", panes.Select(p => p.GetHashCode())));
                sb.AppendFormat(";{0}\n", string.Join(";", panes.Select(p => p.PortProviderName)));
                sb.AppendFormat(";{0}\n", string.Join(";", panes.Select(p => p.PortName)));
                sb.AppendFormat(";{0}\n", string.Join(";", panes.Select(p => p.PortProviderTreeIcon)));

                // The simulator connection setting is cast to SimulationCommands to read its cycle
                // time, which becomes the time step between exported rows.
                var cycleTime = (uint) ((SimulationCommands) GuiData.Instance.Settings.Connection.Simulator).CycleTime;
                var currentTime = logicAnalyzer.CurrentTime;
                var startTime = logicAnalyzer.StartTime;

                // Values are fetched once per pane for the whole range and then read by row index
                // in the loop below.
                var paneValues = panes.Select(pane => pane.GetValuesFor(startTime, currentTime, cycleTime)).ToList();

                var index = 0;
                // One row is written per cycle: with start 0, current time 100 and cycle 50, the
                // rows are for times 0, 50 and 100 and use value indexes 0, 1 and 2.
                for (var time = startTime; time <= currentTime; time += cycleTime, index++)
                {
                    sb.AppendFormat("{0};{1}\n", time, string.Join(";", paneValues.Select(l => l[index])));
                }

                // The file is written only after the whole text has been built.
                File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception)
            {
                // Any failure while building or writing ends in the export error dialog.
                ErrorTypes.LogicAnalyzerExportError.Show(null);
            }
        }

        public ImportData ImportFromCSv(string fileName, LogicAnalyzerViewModel parent)
        {
            // Stays null unless at least two data rows were read and every pane was built, so the
            // caller gets null on failure or on too little data.
            ImportData importData = null;

            try
            {
                uint? startTime = null, endTime = null, saveTime = null;
                int? numberOfPanes = null;
                PaneConstructorData[] paneDatas = null;

                using (var sr = new StreamReader(fileName))
                {
                    string line;
                    // Reading stops at the end of the file or at the first empty line.
                    while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                    {
                        string[] values = line.Split(';');

                        bool isMetaLine = string.IsNullOrEmpty(values[0]);

                        // The first line fixes the pane count, and every later line must have the
                        // same number of cells; otherwise the import is aborted with the generic
                        // import error.
                        if (!numberOfPanes.HasValue)
                        {
                            numberOfPanes = values.Length - 1;
                            paneDatas = ArrayUtil.CreateArray((uint) numberOfPanes.Value,
                                () => new PaneConstructorData(parent));
                        }
                        else if (numberOfPanes.Value != values.Length - 1)
                        {
                            throw new IndexOutOfRangeException();
                        }

                        if (isMetaLine)
                        {
                            //That's the pane information row
                            for (var i = 1; i <= numberOfPanes; ++i)
                            {
                                // Each header row passes one cell to each pane, and that pane's
                                // own counter decides which property the cell sets.
                                paneDatas[i - 1].InitFromData(values[i]);
                            }
                        }
                        else
                        {
                            //that's data
                            //Determine time interval and start time
                            var newTime = Convert.ToUInt32(values[0]);
                            // The first data row sets the start time, the second sets the interval
                            // as its time minus the start, and the last sets the end time: times
                            // 1000, 1050 and 1100 give start 1000, interval 50 and end 1100.
                            endTime = newTime;

                            if (!saveTime.HasValue && startTime.HasValue)
                            {
                                var sendDataInterval = newTime - startTime.Value;
                                saveTime = sendDataInterval;
                            }

                            if (startTime == null) startTime = newTime;


                            for (var i = 1; i <= numberOfPanes; ++i)
                            {
                                // Cells are parsed as Int32, so a non-numeric cell throws and ends
                                // in the import error.
                                paneDatas[i - 1].DataValues.Add(Convert.ToInt32(values[i]));
                            }
                        }
                    }
                }


                // With fewer than two data rows no interval is known, and null is returned.
                if (startTime.HasValue && saveTime.HasValue)
                {
                    importData = new ImportData(startTime.Value, endTime.Value);
                    //Because they were read from file they are inserted in reverse
                    foreach (var paneData in paneDatas.Reverse())
                    {
                        // A pane that is missing a header row, or that had extra header rows, is
                        // rejected, and the resulting InvalidDataException leads to the import
                        // error dialog.
                        if (!paneData.IsInitialized) throw new InvalidDataException();
                        paneData.Data = new IoDataSeries(startTime.Value, endTime.Value, saveTime.Value,
                            paneData.DataValues);
                        importData.Panes.Add(new LogicAnalyzerPane(paneData));
                    }
                }
            }
            catch (MeldaRoError elravelError)
            {
                // Application errors show their own message; any other exception shows the generic
                // import error.
                elravelError.Show(null);
            }
            catch (Exception)
            {
                ErrorTypes.LogicAnalyzerImportError.Show(null);
            }

            return importData;
        }

        public class ImportData
        {
            public ImportData(uint startTime, uint currentTime)
            {
                this.Panes = new List<LogicAnalyzerPane>();
                this.StartTime = startTime;
                this.EndTime = currentTime;
            }

            public List<LogicAnalyzerPane> Panes { get; }
            public uint StartTime { get; }
            public uint EndTime { get; }
        }

        /// <summary>
        /// Collects one pane's header fields and values during import and is then handed to the
        /// LogicAnalyzerPane constructor.
        /// </summary>
        private class PaneConstructorData : LogicAnalyzerPane.IPaneConstructorData
        {
            public PaneConstructorData(LogicAnalyzerViewModel parent)
            {
                DataValues = new List<int>();
                this.LogicAnalyzerViewModel = parent;
            }

            public IoDataSeries Data { get; set; }

            public List<int> DataValues { get; }
            public bool IsInitialized { get; private set; }

            public LogicAnalyzerViewModel LogicAnalyzerViewModel { get; }

            public string PortName { get; private set; }

            public string PortProviderName { get; private set; }

            public string PortProviderTreeIcon { get; private set; }

            /// <summary>
            /// Counts the header rows seen so far and decides which field the next InitFromData
            /// call sets.
            /// </summary>
            private int myInitCounter = 0;

            public void InitFromData(string data)
            {
                // Row 0 (hash codes) is ignored and rows 1 to 3 set the provider name, port name
                // and icon, with the icon row marking the pane initialized; a fourth or later
                // header row clears that flag.
                switch (myInitCounter)
                {
                    case 1:
                        PortProviderName = data;
                        break;
                    case 2:
                        PortName = data;
                        break;
                    case 3:
                        PortProviderTreeIcon = data;
                        IsInitialized = true;

                        break;
                    case 0:
                        break;
                    default:
                        IsInitialized = false;
                        break;
                }

                ++myInitCounter;
            }
        }
    }
}

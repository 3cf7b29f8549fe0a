using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;


using C1.WPF.Chart;
using C1.Chart;

using ClassLibrary1;


namespace StanIDE
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Delegate shapes used to queue calls onto the UI thread with Dispatcher.BeginInvoke: one
        /// for SetCurrentRunningProcess, one for the WriteLine methods, and one for the
        /// zero-argument steps such as RunExe, RunSummary, RunPlots and the tab selectors.
        /// </summary>
        public delegate void DelegateSubOneProcessArgument(Process p);
        public delegate void DelegateSubOneStringArgument(string s);
        public delegate void DelegateSubZeroStringArguments();

        /// <summary>
        /// Private because it takes the private StateEnum; C# does not let a more accessible
        /// delegate expose a less accessible parameter type. InvokeSetState uses it to pass a state
        /// to SetState.
        /// </summary>
        private delegate void DelegateSubOneStateEnumArgument(StateEnum se);

        /// <summary>
        /// Created in Stan_Loaded, so it is null until the window has loaded.
        /// </summary>
        CContextHelper theContextHelper;

        const string indent1 = "    ";
        const string indent2 = indent1 + indent1;
        
        const bool DataMatrix = true;
        const bool DataByVariable = true;

        /// <summary>
        /// The single external process now running (make, the sampler or stansummary), or null
        /// between steps; StopClick kills it. It is written only on the UI thread, by
        /// SetCurrentRunningProcess, either directly after a Start or queued from an Exited
        /// handler.
        /// </summary>
        Process CurrentRunningProcess;
        /// <summary>
        /// Editor that receives the running step's output, and where StopClick appends its stop
        /// notice. It is set right after each Start and set back to null together with
        /// CurrentRunningProcess.
        /// </summary>
        SyntaxEditor CurrentOutputSyntaxEditor;

        /// <summary>
        /// Phase of the run chain: each step sets its InProgress value when it starts and one of
        /// its JustCompleted values from its Exited handler. New, Open, a failed save before Run
        /// and a failed start put it back to PreMake.
        /// </summary>
        private enum StateEnum { PreMake, MakeInProgress, MakeJustCompletedNoErrors, MakeJustCompletedWithErrors, ExeInProgress,
                                ExeJustCompletedNoErrors, ExeJustcompletedWithErrors,
                                SummaryInProgress, SummaryJustCompletedNoErrors, SummaryJustCompletedWithErrors } ;
        /// <summary>
        /// Written only through SetState, either directly or queued by InvokeSetState from code
        /// that runs off the UI thread.
        /// </summary>
        StateEnum theState;


        const string ProgramExtension = "Stan"; // CmdStan wants the program file name to have the extension ".stan"
        /// <summary>
        /// Used with Path.ChangeExtension, which adds the dot, so a program named C:\m\bern.Stan
        /// gives the data name C:\m\bern.data.R.
        /// </summary>
        const string DataExtension = "data.R";
        /// <summary>
        /// Each of these is replaced by a new Process on every run of its step; the Exited handlers
        /// read the exit code from their sender rather than from these fields.
        /// </summary>
        Process MakeProcess;
        Process ExeProcess;
        Process SummaryProcess;

        /// <summary>
        /// Prefix of the read-only last line of the options editor. AppendDataFileName writes it
        /// followed by the quoted data path, and UpdateDataFileNameInCommandLine finds that line
        /// again by searching for a line break followed by this text.
        /// </summary>
        const string DataFileEquals = "data file=";

        const string K_SectionStan = "Stan";
        const string K_PreviousProgramFile = "PreviousProgramFile";
        const string K_PreviousDataFile = "PreviousDataFile";

        formclass_frmAbout frmAbout;


        // ------------------------------------------------
        // Main
        // ------------------------------------------------


        public MainWindow()
        {
            // InitializeComponent must run first, because the named editors it creates are used by
            // the following lines.
            InitializeComponent();
            ISyntaxLanguage plainTextLanguage = SyntaxLanguage.PlainText;
            // Registers a provider of CustomReadOnlyRegionTagger with the plain-text language,
            // which the options editor receives next. MakeReadOnly later looks the tagger up in
            // that document's properties by the same type; if no tagger is found there, no region
            // is made read-only.
            plainTextLanguage.RegisterService<CodeDocumentTaggerProvider<CustomReadOnlyRegionTagger>>(new CodeDocumentTaggerProvider<CustomReadOnlyRegionTagger>(typeof(CustomReadOnlyRegionTagger)));
            SyntaxOptions.Document.Language = plainTextLanguage;
            SyntaxProgram.Document.Language = new StanSyntaxLanguage();
        }


        /// <summary>
        /// Only records the new phase. Code running off the UI thread, such as the Exited handlers,
        /// reaches it through InvokeSetState instead.
        /// </summary>
        void SetState(StateEnum newState)
        {
            theState = newState;
        }

        StateEnum GetState()
        {
            return theState;
        }

        void EnableMenuItems()
        {
            return;
        }
        
        /// <summary>
        /// Error tabs and their editors are light pink and all others white. The Plots and Options
        /// tabs have no editor of their own, so the chart and the options grid copy their tab's
        /// background instead.
        /// </summary>
        void SetColors()
        {
            SolidColorBrush whiteBrush = Brushes.White;
            SolidColorBrush pinkBrush = Brushes.LightPink;

            SetColors(TabItemData, SyntaxData, whiteBrush, whiteBrush);
            SetColors(TabItemExeErrors, SyntaxExeErrors, pinkBrush, pinkBrush);
            SetColors(TabItemMakeErrorOutput, SyntaxMakeErrors, pinkBrush, pinkBrush);
            SetColors(TabItemMakeStandardOutput, SyntaxMakeStandardOutput, whiteBrush, whiteBrush);
            SetColors(TabItemOutputCsv, SyntaxOutputCsv, whiteBrush, whiteBrush);
            TabItemPlots.Background = whiteBrush;
            flexChart.Background = TabItemPlots.Background;
            SetColors(TabItemProgram, SyntaxProgram, whiteBrush, whiteBrush);
            TabItemOptions.Background = whiteBrush;
            GridOptions.Background = TabItemOptions.Background;
            SetColors(TabItemExeOutput, SyntaxExeOutput, whiteBrush, whiteBrush);
            SetColors(TabItemSummary, SyntaxSummary, whiteBrush, whiteBrush);
            SetColors(TabItemSummaryErrors, SyntaxSummaryErrors, pinkBrush, pinkBrush);
        }

        void SetColors(TabItem theTabItem, SyntaxEditor theSyntaxEditor, SolidColorBrush tabBrush, SolidColorBrush editorBrush)
        {
            theTabItem.Background = tabBrush;
            theSyntaxEditor.Background = editorBrush;
        }
        
        /// <summary>
        /// The text from rr.xr goes through Su.Replace_every_string with "&amp;" and "_". WPF marks
        /// a header's access key with an underscore, and the keys given here put an ampersand
        /// before that letter, as in "12150_&amp;New".
        /// </summary>
        string WpfXr(string untranslated)
        {
            return Su.Replace_every_string(rr.xr(untranslated), "&", "_");
        }

        /// <summary>
        /// Must run before anything reads the headers, because UpdateWindowTitle falls back to the
        /// selected tab's header; Stan_Loaded calls it first. LabelCommandLine takes rr.xr
        /// directly, without going through WpfXr.
        /// </summary>
        void Translate()
        {
            // rr.Init comes before every rr.xr call below.
            rr.Init("StanIDE");

            MenuItemNew.Header = WpfXr("12150_&New");
            MenuItemOpen.Header = WpfXr("12151_&Open");
            MenuItemSave.Header = WpfXr("12152_&Save");
            MenuItemSaveAs.Header = WpfXr("12153_Save &As");
            MenuItemPrint.Header = WpfXr("12154_&Print");
            MenuItemRun.Header = WpfXr("12155_&Run");
            MenuItemStop.Header = WpfXr("12156_Sto&p");
            MenuItemHelp.Header = WpfXr("12157_&Help");
            MenuItemAbout.Header = WpfXr("12158_A&bout");

            LabelCommandLine.Content = rr.xr("12179_CmdStan command line arguments");
            TabItemData.Header = WpfXr("12180_&Data");
            TabItemProgram.Header = WpfXr("12181_Pro&gram");
            TabItemOptions.Header = WpfXr("12182_Op&tions");
            TabItemMakeStandardOutput.Header = WpfXr("12183_&Compile");
            TabItemMakeErrorOutput.Header = WpfXr("12184_Compilation &Errors");
            TabItemExeOutput.Header = WpfXr("12185_Sampl&ing");
            TabItemExeErrors.Header = WpfXr("12186_Errors during sampling");
            TabItemOutputCsv.Header = WpfXr("12187_Co&mments");
            TabItemSummary.Header = WpfXr("12188_S&ummary");
            TabItemSummaryErrors.Header = WpfXr("12189_Errors during summary");
            TabItemPlots.Header = WpfXr("12190_P&lots");
            ButtonReset.Content = WpfXr("11410_R&eset");
            RadioTrace.Content = WpfXr("3553_&Trace");
            RadioHistogram.Content = WpfXr("3552_Histo&gram");
            RadioPolygon.Content = WpfXr("3551_&Polygon");
            RadioScatterplot.Content = WpfXr("3566_Scatter&plot");
        }


        /// <summary>
        /// Startup order matters: headers are set first, GetCommandLineArguments loads the program
        /// and data editors before AppendDataFileName reads the data editor's file name, and
        /// HideTabs collapses every output tab so only Data, Program and Options remain, with
        /// Program selected.
        /// </summary>
        private void Stan_Loaded(object sender, RoutedEventArgs e)
        {
            Translate();

            theContextHelper = new CContextHelper();
            theContextHelper.SetParentWindow(Process.GetCurrentProcess().MainWindowHandle.ToInt32(), null);
            theContextHelper.GetContextIDs("ZenraraReference");


            // Loads the two editors from the command line or, when a name is missing there, from
            // the names saved when the window last closed.
            GetCommandLineArguments();


            // Only the program editor shows line numbers; the margin's colour later follows
            // unsaved changes in SyntaxStanProgram_DocumentIsModifiedChanged.
            SyntaxProgram.IsLineNumberMarginVisible = true;
            SyntaxProgram.LineNumberMarginBackground = Brushes.LightGray;

            HideMargins(SyntaxData);
            HideMargins(SyntaxExeErrors);
            HideMargins(SyntaxExeOutput);
            HideMargins(SyntaxMakeErrors);
            HideMargins(SyntaxMakeStandardOutput);
            HideMargins(SyntaxOutputCsv);
            HideMargins(SyntaxSummary);
            

            SetColors();
            // Checking the radio button raises RadioTrace_Checked, which calls UpdateChart. Combo1
            // has no selection yet, so GetSampledValues returns an empty list before it opens
            // output.csv and the chart starts empty.
            RadioTrace.IsChecked = true;

            // The defaults are written first and the data file line is appended after them, so the
            // read-only region covers only that last line and the options above stay editable.
            SyntaxOptions.Document.SetText(DefaultCommandLineArguments());

            AppendDataFileName();

            // HideTabs empties the output editors and collapses every output tab before the
            // Program tab is brought to the front.
            SetState(StateEnum.PreMake);
            HideTabs();

            EnsureTabIsVisibleAndSelected(TabItemProgram);
            
            // initialize the trace file

            try
            {
                System.IO.FileStream myTraceFile;
                // GetPaths.Logs() is used trimmed to create the folder and untrimmed as the start
                // of the log path, so it is expected to end with a backslash: a folder C:\Logs\
                // and instance ID 3 give the file C:\Logs\StanIDE_3.log.
                Directory.CreateDirectory(GetPaths.Logs().TrimEnd('\\'));
                // FileMode.Append keeps what an earlier session with the same log name wrote and
                // adds to its end, creating the file if it is missing.
                myTraceFile = new FileStream(GetPaths.Logs() + "StanIDE_" + GetPaths.instanceID + ".log", FileMode.Append);
                System.Diagnostics.TextWriterTraceListener logFile = new System.Diagnostics.TextWriterTraceListener(myTraceFile);
                System.Diagnostics.Trace.Listeners.Add(logFile);
                // With AutoFlush set, each Trace.WriteLine reaches the listeners' output straight
                // away instead of waiting for an explicit Flush.
                System.Diagnostics.Trace.AutoFlush = true;
            }
            catch (Exception ex)
            {
                // If the log cannot be opened, only a message box is shown; the two trace lines
                // below still go to whatever listeners remain.
                Su.ErrorMessageBox(this, ex.Message);
            }
            System.Diagnostics.Trace.WriteLine("Starting Trace " + System.DateTime.Now.ToString());
            System.Diagnostics.Trace.WriteLine("StanIDE");
        }


        /// <summary>
        /// Returns "" for a null or blank name, adds defaultExtension only when the name has no
        /// extension, and otherwise returns the name unchanged: "bern" with "Stan" gives
        /// "bern.Stan", "bern.stan" stays as it is, and "  " gives "".
        /// </summary>
        string ApplyDefaultsToFileName(string originalFileName, string defaultExtension)
        {
            if (String.IsNullOrWhiteSpace(originalFileName) == true)
            {
                return "";
            }
            else
            {
                if (String.IsNullOrWhiteSpace(Path.GetExtension(originalFileName)) == true)
                {
                    return Path.ChangeExtension(originalFileName, defaultExtension);
                }
                else
                {
                    return originalFileName;
                }
            }
        } // ApplyDefaultsToFileName ()


        /// <summary>
        /// Environment.GetCommandLineArgs puts the executable path at index 0, so a length of 1
        /// means no user arguments, 2 means a program file, and 3 means a program file and a data
        /// file.
        /// </summary>
        private void GetCommandLineArguments()
        {
            string programFileName = "";
            string dataFileName = "";

            string[] commandLineArguments = Environment.GetCommandLineArgs();

            switch (commandLineArguments.Length)
            {
                case 1:
                    programFileName = "";
                    dataFileName = "";
                    break;

                case 2:
                    programFileName = ApplyDefaultsToFileName(commandLineArguments[1], ProgramExtension);
                    // With only a program given, the data name is derived from it: "C:\m\bern"
                    // becomes "C:\m\bern.Stan" and then "C:\m\bern.data.R". A blank argument gives
                    // "" for both, so both fall back to the saved names below.
                    dataFileName = Path.ChangeExtension(programFileName, DataExtension);
                    break;

                case 3:
                    programFileName = ApplyDefaultsToFileName(commandLineArguments[1], ProgramExtension);
                    // A data name that already has any extension is kept, so "d.txt" stays "d.txt"
                    // while "d" becomes "d.data.R".
                    dataFileName = ApplyDefaultsToFileName(commandLineArguments[2], DataExtension);
                    break;

                default:
                    Su.ErrorMessageBox(this, rr.xrMacro("12192_The %1 command line must contain zero, one or two arguments",
                        Path.GetFileNameWithoutExtension(commandLineArguments[0])));
                    this.Close();
                    break;
            }

            // The program and data fall back to the saved names separately; when a program is
            // given alone, its derived data name is used and the saved data name is not read.
            if (String.IsNullOrWhiteSpace(programFileName) == true)
            {
                programFileName = GetPreviousProgramFileName();
            }

            // SyntaxLoadFile empties the editor for a blank name, so with no arguments and nothing
            // saved both editors start empty.
            SyntaxLoadFile(SyntaxProgram, programFileName);

            if (String.IsNullOrWhiteSpace(dataFileName) == true)
            {
                dataFileName = GetPreviousDataFileName();
            }

            SyntaxLoadFile(SyntaxData, dataFileName);

            // If the options editor holds no data file line after a line break, this changes
            // nothing; Stan_Loaded then writes the default options and the data line itself.
            UpdateDataFileNameInCommandLine();
        } // GetCommandLineArguments()


        void HideMargins(SyntaxEditor theSyntaxEditor)
        {
            theSyntaxEditor.IsOutliningMarginVisible = false;
            theSyntaxEditor.IsSelectionMarginVisible = false;
        } // HideMargins()



        /// <summary>
        /// Reached from the sampler step through InvokeHideSummaryOutputTab, so a new sampling run
        /// does not keep showing the summary of the previous one.
        /// </summary>
        void HideSummaryOutputTab()
        {
            SyntaxSummary.Document.SetText("");
            TabItemSummary.Visibility = Visibility.Collapsed;
        }

        void HideSummaryErrorsTab()
        {
            SyntaxSummaryErrors.Document.SetText("");
            TabItemSummaryErrors.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// RunClick calls this before anything else, so each run starts with empty output editors
        /// and a tab only reappears when its step writes to it. The chart on the Plots tab is only
        /// hidden, not cleared.
        /// </summary>
        void HideTabs()
        {
            SyntaxMakeErrors.Document.SetText("");
            TabItemMakeErrorOutput.Visibility = Visibility.Collapsed;

            SyntaxMakeStandardOutput.Document.SetText("");
            TabItemMakeStandardOutput.Visibility = Visibility.Collapsed;

            SyntaxExeErrors.Document.SetText("");
            TabItemExeErrors.Visibility = Visibility.Collapsed;

            SyntaxExeOutput.Document.SetText("");
            TabItemExeOutput.Visibility = Visibility.Collapsed;

            SyntaxSummaryErrors.Document.SetText("");
            TabItemSummaryErrors.Visibility = Visibility.Collapsed;

            SyntaxSummary.Document.SetText("");
            TabItemSummary.Visibility = Visibility.Collapsed;

            TabItemPlots.Visibility = Visibility.Collapsed;


            SyntaxOutputCsv.Document.SetText("");
            TabItemOutputCsv.Visibility = Visibility.Collapsed;
        }


        void AppendLineIfNonNumeric(string parameterName, bool nonNegative, System.Text.StringBuilder sb)
        {
            string indent = indent1;

            //  If the parameter is blank or numeric, there is nothing to declare.
            //
            if (!(String.IsNullOrWhiteSpace(parameterName)) && !(MyIsNumeric(parameterName)))
            {
                sb.AppendLine(indent + "real" + (nonNegative ? "<lower=0> " : " ") + parameterName + ";");
            }
            return;
        } // AppendLineIfNonNumeric()


        bool MyIsNumeric(string s)
        {
            Double result;
            return Double.TryParse(s, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Replaces the program with an empty skeleton of data, parameters and model blocks and
        /// clears its file name, so the menu hides Save for the program at the next update and
        /// ProgramOrDataFileSave asks for a name through Save As.
        /// </summary>
        void WriteStanTemplate()
        {
            System.Text.StringBuilder contents = new System.Text.StringBuilder();

            // --------
            // Data 
            // --------
            contents.AppendLine("data");
            contents.AppendLine("{");
            contents.AppendLine("}");

            contents.AppendLine("parameters");
            contents.AppendLine("{");
            contents.AppendLine("}");

            contents.AppendLine("model");
            contents.AppendLine("{");

            contents.AppendLine("}");

            SyntaxProgram.Document.SetText(contents.ToString());
            SyntaxProgram.Document.FileName = "";
        }


        void WriteEmptyStanProgram()
        {
            SyntaxProgram.Document.SetText("");
        }

        /// <summary>
        /// For "C:\m\bern.stan" this gives "bern"; the executable and .stan paths are rebuilt from
        /// this name and StanFolderWithBackslash.
        /// </summary>
        string StanBaseName() // without the directory
        {
            return Path.GetFileNameWithoutExtension(SyntaxProgram.Document.FileName);
        }

        string GetDataFileName() // with the complete path
        {
            return SyntaxData.Document.FileName;
        }


        /// <summary>
        /// Each option sits on its own line; CurrentCommandLineArguments turns the line breaks into
        /// spaces when the sampler is started.
        /// </summary>
        string DefaultCommandLineArguments()
        {
            return "method=sample" + Environment.NewLine + "num_samples=1000";
        }


        /// <summary>
        /// The options text goes through Su.Replace_every_string three times, with the "\r\n" pair
        /// before a lone "\r" and then a lone "\n"; the result becomes the sampler's Arguments in
        /// RunExe.
        /// </summary>
        string CurrentCommandLineArguments()
        { // Read command line options and then replace any carriage returns and / or line feeds by spaces
            return Su.Replace_every_string(Su.Replace_every_string(Su.Replace_every_string(SyntaxOptions.Text, "\x000D\x000A", " "), "\x000D", " "), "\x000A", " ");
        }

        // With a terminating backslash
        string StanFolderWithBackslash()
        {
            // For a program at "C:\m\bern.stan" this gives "C:\m\", the prefix of output.csv, the
            // executable and the .stan path.
            return StanFolderWithoutBackslash() + "\\";
        }


        // Without a terminating backslash
        string StanFolderWithoutBackslash()
        {
            // With no program file name the folder comes from the environment variable "amosapp";
            // otherwise it is the program's directory, "C:\m" for "C:\m\bern.stan". The make
            // target, the sampler's working directory, output.csv and the initial folder of the
            // file dialogs all follow from this value.
            if (string.IsNullOrWhiteSpace(SyntaxProgram.Document.FileName))
            {
                return Environment.GetEnvironmentVariable("amosapp");
            }
            else
            {
                return Path.GetDirectoryName(SyntaxProgram.Document.FileName);
            }
        }

        string StanOutputFileName()
        {
            // output.csv is CmdStan's default output name, and the sampler and stansummary both
            // run with the program folder as working directory; RunPlots, GetColumnNames and
            // GetSampledValues all read this one path.
            return StanFolderWithBackslash() + "output.csv";
        }

        string ExeFileNameBackSlashes() // With backslashes as used by DOS
        {
            // For "C:\m\bern.stan" this is "C:\m\bern.exe", the file that make builds and RunExe
            // starts.
            return StanFolderWithBackslash() + StanBaseName() + ".exe";
        }


        string StanProgramFileNameBackSlashes()
        {
            return StanFolderWithBackslash() + StanBaseName() + ".stan";
        }


        string ExeFileNameForwardSlashes()
        {
            // Make receives its target with forward slashes, "C:/m/bern.exe" for the example
            // above.
            return Su.Replace_every_string(ExeFileNameBackSlashes(), "\\", "/");
        }
        
        string MsgNotInstalled(string programName)
        {
            return rr.xrMacro("12172_Is %1 installed? Have you specified its location in View > Interface Properties > Stan?", programName);
        }

        /// <summary>
        /// Starts the chain; only make is started here, and the sampler and summary follow from the
        /// Exited handlers. Any exception, such as Process.Start not finding mingw32-make, is
        /// reported as CmdStan failing to start and the state returns to PreMake.
        /// </summary>
        private void RunClick()
        {
            try
            {
                SetState(StateEnum.MakeInProgress);

                HideTabs();

                // The program is saved before make runs, because make reads the .stan file from
                // disk. A failed save stops the run, so a stale or missing file is never used.
                if (SaveProgramIfChanged() != "")
                {
                    SetState(StateEnum.PreMake);
                    return;
                }
                // The data editor is written to its file only when it has been modified, so the
                // sampler reads the data as shown in the editor.
                DocumentSaveFile(SyntaxData);

                RunMake();
            }
            catch (System.Exception ex)
            {
                string msg = rr.xrMacro("12170_Could not start %1.", "CmdStan") + Environment.NewLine + Environment.NewLine + MsgNotInstalled("CmdStan");
                Su.ErrorMessageBox(this, msg, ex);
                SetState(StateEnum.PreMake);
            }
        } // RunClick()


        private void MenuItemRun_Click(object sender, RoutedEventArgs e)
        {
            RunClick();
        } // MenuItemRun_Click ()
        

        bool IsCmdStanDirectoryContents(string cmdStanRootDirectory)
        {
            return IsStanSummaryExists(cmdStanRootDirectory);
        }

        string GetCmdStanDirectoryFromRegistry()
        {
            return CConfigReadOnlyZenrara.ConfigReadOnlyZenrara.CmdStanLocation;
        }

        bool IsCmdStanDirectoryFromRegistryExists()
        {
            return Directory.Exists(GetCmdStanDirectoryFromRegistry());
        }

        string GetStanSummaryFilePath()
        {
            return GetStanSummaryFilePath(GetCmdStanDirectoryFromRegistry());
        }

        string GetStanSummaryFilePath(string cmdStanRootDirectory)
        {
            // For a root of "C:\cmdstan" this gives "C:\cmdstan\bin\stansummary.exe"; both
            // RunMake's check and RunSummary use this path.
            return cmdStanRootDirectory + "\\bin\\stansummary.exe";
        }

        bool IsStanSummaryExists()
        {
            return File.Exists(GetStanSummaryFilePath());
        }


        bool IsStanSummaryExists(string cmdStanRootDirectory)
        {
            return File.Exists(GetStanSummaryFilePath(cmdStanRootDirectory));
        }


        bool IsStanProgramExists()
        {
            return File.Exists(StanProgramFileNameBackSlashes());
        }

        /// <summary>
        /// Checks the configured CmdStan folder and then stansummary.exe inside it before starting
        /// make. Each failing check shows its own message and returns without starting any process.
        /// </summary>
        private void RunMake()
        {
            if (!IsCmdStanDirectoryFromRegistryExists())
            {
                string msg = "";
                string cmdStanDirectoryFromRegistry = GetCmdStanDirectoryFromRegistry().Trim();
                // A blank setting and a folder that does not exist get different messages; both
                // add the MsgNotInstalled hint after a blank line.
                if (String.IsNullOrWhiteSpace(cmdStanDirectoryFromRegistry))
                {
                    msg = rr.xr("12173_The location of CmdStan has not been specified.");
                }
                else
                {
                    msg = rr.xrMacro("12174_The folder, %1, does not exist.", cmdStanDirectoryFromRegistry);
                }
                msg = msg + Environment.NewLine + Environment.NewLine;
                msg = msg + MsgNotInstalled("CmdStan");
                Su.ErrorMessageBox(this, msg);
                return;
            }
            
            if (!IsStanSummaryExists())
            {
                string errorMessage = rr.xrMacro("12016_The file, %1, does not exist.", GetStanSummaryFilePath());
                errorMessage = errorMessage + Environment.NewLine + Environment.NewLine;
                errorMessage = errorMessage + MsgNotInstalled("CmdStan");
                Su.ErrorMessageBox(this, errorMessage);
                return;
            }

            RunMake0();
        } // RunMake()


        /// <summary>
        /// Make runs in the CmdStan folder with the executable path as its target. Handlers are
        /// attached and EnableRaisingEvents set before Start so Exited is raised, and
        /// BeginErrorReadLine and BeginOutputReadLine must follow Start to stream each line to the
        /// handlers.
        /// </summary>
        private void RunMake0()
        {
            EnsureTabIsVisibleAndSelected(TabItemMakeStandardOutput);
            
            MakeProcess = new Process();


            // No folder is given, so mingw32-make is located through the system's usual search for
            // executables, such as the PATH.
            MakeProcess.StartInfo.FileName = "mingw32-make";
            MakeProcess.StartInfo.Arguments = ExeFileNameForwardSlashes();
            MakeProcess.StartInfo.WorkingDirectory = GetCmdStanDirectoryFromRegistry();
            MakeProcess.OutputDataReceived += new DataReceivedEventHandler(StandardOutputHandlerForMake);
            MakeProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorOutputHandlerForMake);
            MakeProcess.Exited += new System.EventHandler(ExitedHandlerForMake);

            MakeProcess.StartInfo.UseShellExecute = false;
            MakeProcess.StartInfo.CreateNoWindow = true;
            MakeProcess.StartInfo.RedirectStandardOutput = true;

            MakeProcess.StartInfo.RedirectStandardError = true;

            MakeProcess.EnableRaisingEvents = true;

            LogWriter.WriteLog("Start MakeProcess");
            LogWriter.WriteLog("     FileName = " + MakeProcess.StartInfo.FileName);
            LogWriter.WriteLog("     Arguments = " + MakeProcess.StartInfo.Arguments);
            LogWriter.WriteLog("     Working directory = " + MakeProcess.StartInfo.WorkingDirectory);
            MakeProcess.Start();
            MakeProcess.BeginErrorReadLine();
            MakeProcess.BeginOutputReadLine();
            InvokeWriteLineForMake("--------Start of compilation--------");
            // Recorded only after Start and the asynchronous reads have begun, so a failed start
            // leaves no process for Stop to kill.
            SetCurrentRunningProcess(MakeProcess);
            CurrentOutputSyntaxEditor = SyntaxMakeStandardOutput;
        } // RunMake0()


        /// <summary>
        /// Runs on the UI thread, queued by InvokeRunExe from ExitedHandlerForMake after a clean
        /// build. The sampler is the executable make produced, run in the program's folder with the
        /// options text as its arguments.
        /// </summary>
        void RunExe()
        { // called by ExitedHandlerForMake ()

            // These calls are queued, not run at once; at Send priority they run ahead of any
            // Normal-priority work queued later.
            InvokeHideSummaryOutputTab();
            InvokeHideSummaryErrorsTab();
            InvokeSetState(StateEnum.ExeInProgress);
            TabItemExeOutput.IsSelected = true;

            ExeProcess = new Process();
            ExeProcess.StartInfo.FileName = ExeFileNameBackSlashes();
            // With the default options and a data file C:\m\bern.data.R,
            // CurrentCommandLineArguments gives method=sample num_samples=1000 data
            // file="C:\m\bern.data.R".
            ExeProcess.StartInfo.Arguments = CurrentCommandLineArguments();
            ExeProcess.StartInfo.WorkingDirectory = StanFolderWithoutBackslash();

            ExeProcess.OutputDataReceived += new DataReceivedEventHandler(OutputHandlerForExe);
            ExeProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorOutputHandlerForExe);
            ExeProcess.Exited += new System.EventHandler(ExitedHandlerForExe);

            ExeProcess.StartInfo.UseShellExecute = false;
            ExeProcess.StartInfo.CreateNoWindow = true;
            ExeProcess.StartInfo.RedirectStandardOutput = true;
            ExeProcess.StartInfo.RedirectStandardError = true;

            ExeProcess.EnableRaisingEvents = true;

            LogWriter.WriteLog("Start ExeProcess");
            LogWriter.WriteLog("     FileName = " + ExeProcess.StartInfo.FileName);
            LogWriter.WriteLog("     Arguments = " + ExeProcess.StartInfo.Arguments);
            LogWriter.WriteLog("     Working directory = " + ExeProcess.StartInfo.WorkingDirectory);
            ExeProcess.Start();
            ExeProcess.BeginErrorReadLine();
            ExeProcess.BeginOutputReadLine();
            SetCurrentRunningProcess(ExeProcess);
            CurrentOutputSyntaxEditor = SyntaxExeOutput;
            string msg = "--------" + rr.xr("999999_Start of Stan sampling") + "--------";
            // Both sampling editors are emptied before the start banner is queued, so the banner
            // is the first line queued for the sampling tab by this method.
            SyntaxExeOutput.Document.SetText("");
            SyntaxExeErrors.Document.SetText("");
            InvokeWriteLineForExe(msg);
        } // RunExe()


        /// <summary>
        /// Queued by ExitedHandlerForExe after the sampler exits with code 0. The comment lines of
        /// output.csv are loaded first, and then stansummary runs in the program's folder on that
        /// same file with four significant figures.
        /// </summary>
        void RunSummary()
        {
            InvokeSetState(StateEnum.SummaryInProgress);

            EnsureTabIsVisible(TabItemOutputCsv);
            
            // LoadComments reads the whole file synchronously on the UI thread before the summary
            // process is started.
            LoadComments(StanFolderWithBackslash() + "output.csv");

            // SelectSummaryTab also refreshes the menu items and the window title for the summary
            // tab.
            SelectSummaryTab();

            SummaryProcess = new Process();
            SummaryProcess.StartInfo.FileName = GetStanSummaryFilePath();
            SummaryProcess.StartInfo.Arguments = "--sig_figs=4 output.csv";
            SummaryProcess.StartInfo.WorkingDirectory = StanFolderWithoutBackslash();

            SummaryProcess.OutputDataReceived += new DataReceivedEventHandler(OutputHandlerForSummary);
            SummaryProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorOutputHandlerForSummary);
            SummaryProcess.Exited += new System.EventHandler(ExitedHandlerForSummary);

            SummaryProcess.StartInfo.UseShellExecute = false;
            SummaryProcess.StartInfo.CreateNoWindow = true;
            SummaryProcess.StartInfo.RedirectStandardOutput = true;
            SummaryProcess.StartInfo.RedirectStandardError = true;

            SummaryProcess.EnableRaisingEvents = true;

            LogWriter.WriteLog("Start SummaryProcess");
            LogWriter.WriteLog("     FileName = " + SummaryProcess.StartInfo.FileName);
            LogWriter.WriteLog("     Arguments = " + SummaryProcess.StartInfo.Arguments);
            LogWriter.WriteLog("     Working directory = " + SummaryProcess.StartInfo.WorkingDirectory);
            SummaryProcess.Start();
            SummaryProcess.BeginErrorReadLine();
            SummaryProcess.BeginOutputReadLine();
            
            string msg = "--------" + rr.xr("999999_Start of summary") + "--------";
            SyntaxSummary.Document.SetText("");
            InvokeWriteLineForSummary(msg);


            SetCurrentRunningProcess(SummaryProcess);


            CurrentOutputSyntaxEditor = SyntaxSummary;
        } // RunSummary()



        /// <summary>
        /// Keeps only the lines of the file that start with "#", placed between a start and an end
        /// banner. If the file cannot be opened or read, the exception message takes the place of
        /// the comments and the end banner still follows. The file name is cleared, so the menu
        /// hides Save for this tab.
        /// </summary>
        void LoadComments(string fileName)
        {
            SyntaxOutputCsv.Document.SetText("");
            string msg = rr.xrMacro("--------Start of comments from the file %1--------", Path.GetFileName(fileName)) + Environment.NewLine;
            SyntaxOutputCsv.Document.AppendText(TextChangeTypes.Custom, msg);
            SyntaxOutputCsv.Document.FileName = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    while (!sr.EndOfStream)
                    {
                        string s = sr.ReadLine();
                        if (s.StartsWith("#"))
                        {
                            SyntaxOutputCsv.Document.AppendText(TextChangeTypes.Custom, s + Environment.NewLine);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SyntaxOutputCsv.Document.AppendText(TextChangeTypes.Custom, ex.Message + Environment.NewLine);
            }
            SyntaxOutputCsv.Document.AppendText(TextChangeTypes.Custom, rr.xrMacro("--------End of comments from the file %1--------", Path.GetFileName(fileName)) + Environment.NewLine);
        } // LoadComments ()


        /// <summary>
        /// Fills both column pickers from the header row of output.csv. Setting SelectedIndex
        /// raises SelectionChanged, which redraws the chart through UpdateChart. Index 7 is chosen
        /// only when a list holds more than 7 names; otherwise no selection is set here.
        /// </summary>
        void RunPlots()
        {
            //  This is triggered when ExitedHandlerForExe() runs.
            //
            if (!File.Exists(StanOutputFileName()))
            {
                LabelMsg.Content = rr.xr("12175_The file output.csv does not exist.");
                return;
            }

            string[] names = GetColumnNames();
            Combo1.ItemsSource = names;
            Combo2.ItemsSource = names;

            if (Combo1.Items.Count > 7)
            {
                Combo1.SelectedIndex = 7;
            }

            if (Combo2.Items.Count > 7)
            {
                Combo2.SelectedIndex = 7;
            }
        } // RunPlots ()


        /// <summary>
        /// Returns the first line that does not start with '#', split at commas, so "a,b,c" gives
        /// three names. A file holding only comment lines, or nothing, returns a one-element array
        /// whose only entry is null.
        /// </summary>
        string[] GetColumnNames()
        {
            //  Skip comment lines.
            string lineWithColumnNames;
            using (StreamReader reader = new StreamReader(StanOutputFileName()))
            {
                while (true)
                {
                    if (reader.EndOfStream) return new string[1];
                    lineWithColumnNames = reader.ReadLine();
                    if (lineWithColumnNames.First() != '#') break;
                }
                return lineWithColumnNames.Split(',');
            }
        } // GetColumnNames ()


        /// <summary>
        /// A collapsed tab reports IsVisible as false, so it is made Visible; this never changes
        /// which tab is selected.
        /// </summary>
        void EnsureTabIsVisible(TabItem theTabItem)
        {
            if (theTabItem.IsVisible != true)
            {
                theTabItem.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Used by every WriteLine method, so each line of output brings its tab to the front and
        /// shows it if it was collapsed.
        /// </summary>
        void EnsureTabIsVisibleAndSelected(TabItem theTabItem)
        {
            if (theTabItem.IsSelected != true)
            {
                theTabItem.IsSelected = true;
            }
            if (theTabItem.IsVisible != true)
            {
                theTabItem.Visibility = Visibility.Visible;
            }
        }


        void WriteLineForMake(string s)
        {
            EnsureTabIsVisibleAndSelected(TabItemMakeStandardOutput);
            AppendToSyntaxEditor(SyntaxMakeStandardOutput, s);
        } // WriteLineForMake()


        void ClearTextBox(TextBox theTextBox)
        {
            theTextBox.Clear();
        }


        /// <summary>
        /// Adds the line with its own line break and asks WPF to redraw the editor after each line.
        /// </summary>
        void AppendToSyntaxEditor(SyntaxEditor theSyntaxEditor, string s)
        {
            theSyntaxEditor.Document.AppendText(TextChangeTypes.Custom, s + Environment.NewLine);
            theSyntaxEditor.InvalidateVisual();
        }


        /// <summary>
        /// The sampler's standard error goes to both tabs: the sampling tab shows it with a "....."
        /// prefix in sequence with the normal output, and the errors tab holds it alone. The
        /// sampling tab is selected last, so it stays in front.
        /// </summary>
        void WriteLineForExeAndForExeError(string s)
        {
            EnsureTabIsVisible(TabItemExeErrors);
            EnsureTabIsVisibleAndSelected(TabItemExeOutput);

            AppendToSyntaxEditor(SyntaxExeOutput, "....." + s);
            AppendToSyntaxEditor(SyntaxExeErrors, s);
        } // WriteLineForExeAndForExeError()



        void WriteLineForExe(string s)
        {
            EnsureTabIsVisibleAndSelected(TabItemExeOutput);

            AppendToSyntaxEditor(SyntaxExeOutput, s);
        } // WriteLineForExe()


        void WriteLineForExeError(string s)
        {
            EnsureTabIsVisibleAndSelected(TabItemExeErrors);

            AppendToSyntaxEditor(SyntaxExeErrors, s);
        } // WriteLineForExeError()


        void WriteLineForMakeError(string s)
        {
            EnsureTabIsVisibleAndSelected(TabItemMakeErrorOutput);

            AppendToSyntaxEditor(SyntaxMakeErrors, s);
        } // WriteLineForMakeError()


        void WriteLineForSummaryError(string s)
        {
            EnsureTabIsVisibleAndSelected(TabItemSummaryErrors);
            AppendToSyntaxEditor(SyntaxSummaryErrors, s);
        } // WriteLineForSummaryError()


        /// <summary>
        /// A summary line also makes the Plots tab visible, without selecting it; the summary tab
        /// is brought to the front.
        /// </summary>
        void WriteLineForSummary(string s)
        {
            EnsureTabIsVisible(TabItemPlots);
            EnsureTabIsVisibleAndSelected(TabItemSummary);

            AppendToSyntaxEditor(SyntaxSummary, s);
        } // WriteLineForSummary()


        /// <summary>
        /// Runs on a thread-pool thread once for each line make writes; a null Data marks the end
        /// of the stream and is skipped.
        /// </summary>
        void StandardOutputHandlerForMake(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForMake(e.Data);
            }
        } // StandardOutputHandlerForMake()


        void ErrorOutputHandlerForMake(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForMakeError(e.Data);
            }
        } // ErrorOutputHandlerForMake()



        void ErrorOutputHandlerForExe(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForExeAndForExeError(e.Data);
            }
        } // ErrorOutputHandlerForExe()


        void ErrorOutputHandlerForSummary(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForSummaryError(e.Data);
            }
        } // ErrorOutputHandlerForSummary()


        void OutputHandlerForExe(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForExe(e.Data);
            }
        } // OutputHandlerForExe()


        void OutputHandlerForSummary(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                InvokeWriteLineForSummary(e.Data);
            }
        } // OutputHandlerForSummary()


        /// <summary>
        /// Every Invoke method below has this shape: BeginInvoke queues the target on the UI thread
        /// and returns at once, so the calling handler never waits. Send priority is used for
        /// output, state and tab hiding, and Normal priority for starting the next step and
        /// choosing tabs, so the lines and state a step queued are applied before its successor
        /// runs.
        /// </summary>
        void InvokeHideSummaryOutputTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubZeroStringArguments(HideSummaryOutputTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeHideSummaryOutputTab"), ex);
            }
        }

        void InvokeHideSummaryErrorsTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubZeroStringArguments(HideSummaryErrorsTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeHideSummaryErrorsTab"), ex);
            }
        }



        /// <summary>
        /// Queued at Send priority, so a state set in an Exited handler reaches theState before the
        /// Normal-priority next step runs.
        /// </summary>
        void InvokeSetState(StateEnum se)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStateEnumArgument(SetState), se);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSetState"), ex);
            }
        } // InvokeSetState()


        /// <summary>
        /// Called with null from each Exited handler. At Send priority it runs before the
        /// Normal-priority RunExe or RunSummary that records the next process, so the null never
        /// overwrites the new process.
        /// </summary>
        void InvokeSetCurrentRunningProcess(Process p)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneProcessArgument(SetCurrentRunningProcess), p);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSetCurrentRunningProcess"), ex);
            }
        } // InvokeSetCurrentRunningProcess()


        void InvokeWriteLineForMake(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForMake), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeWriteLineForMake"), ex);
            }
        } // InvokeWriteLineForMake()


        void InvokeWriteLineForMakeError(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForMakeError), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeWriteLineForMakeError"), ex);
            }
        } // InvokeWriteLineForMakeError()


        void InvokeWriteLineForExeAndForExeError(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForExeAndForExeError), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeWriteLineForExeAndForExeError"), ex);
            }
        } // InvokeWriteLineForExeAndForExeError()


        void InvokeWriteLineForExeError(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForExeError), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeWriteLineForExeError"), ex);
            }
        } // InvokeWriteLineForExeError()


        void InvokeWriteLineForSummaryError(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForSummaryError), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeWriteLineForSummaryError"), ex);
            }
        } // InvokeWriteLineForSummaryError()



        void InvokeWriteLineForExe(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForExe), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "error in InvokeWriteLineForExe", ex);
            }
        } // InvokeWriteLineForExe()


        void InvokeWriteLineForSummary(string s)
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new DelegateSubOneStringArgument(WriteLineForSummary), s);
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "error in InvokeWriteLineForSummary", ex);
            }
        } // InvokeWriteLineForSummary()


        /// <summary>
        /// Normal priority: it runs after the end-of-compilation line, the state and the null
        /// process that ExitedHandlerForMake queued at Send priority.
        /// </summary>
        void InvokeRunExe()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(RunExe));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeRunExe"), ex);
            }
        } // InvokeRunExe()


        void InvokeRunSummary()
        {
            try
            {
                // RunSummary and RunPlots are queued one after the other at the same priority, so
                // the summary process starts before the column pickers are filled.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(RunSummary));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeRunSummary"), ex);
            }
        } // InvokeRunSummary()


        void InvokeRunPlots()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(RunPlots));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeRunPlots"), ex);
            }
        } // InvokeRunPlots()


        void InvokeSelectMakeErrorTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(SelectMakeErrorTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSelectMakeErrorTab"), ex);
            }
        } // InvokeSelectMakeErrorTab()


        /// <summary>
        /// Switches to the compilation errors tab only when make wrote something other than white
        /// space to standard error; otherwise the compile tab stays in front.
        /// </summary>
        void SelectMakeErrorTab()
        {
            if (!string.IsNullOrEmpty(SyntaxMakeErrors.Text.Trim()))
                EnsureTabIsVisibleAndSelected(TabItemMakeErrorOutput);
        } // SelectMakeErrorTab()



        void InvokeSelectExeErrorTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(SelectExeErrorTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSelectExeErrorTab"), ex);
            }
        } // InvokeSelectExeErrorTab()


        void SelectExeErrorTab()
        {
            // Only non-blank sampler error text brings its tab to the front.
            if (!string.IsNullOrEmpty(SyntaxExeErrors.Text.Trim()))
            {
                EnsureTabIsVisibleAndSelected(TabItemExeErrors);
            }
        } // SelectExeErrorTab()


        void InvokeSelectSummaryTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(SelectSummaryTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSelectSummaryTab"), ex);
            }
        } // InvokeSelectSummaryTab()


        /// <summary>
        /// Selects the summary tab unconditionally, unlike the error selectors, and refreshes the
        /// menu items and title for it.
        /// </summary>
        void SelectSummaryTab()
        {
            TabItemSummary.IsSelected = true;
            UpdateMenuAndTitle();
        } // SelectSummaryTab()


        void InvokeSelectSummaryErrorTab()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(SelectSummaryErrorTab));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeSelectSummaryErrorTab"), ex);
            }
        } // InvokeSelectSummaryErrorTab()


        void SelectSummaryErrorTab()
        {
            if (!string.IsNullOrEmpty(SyntaxSummaryErrors.Text.Trim()))
            {
                EnsureTabIsVisibleAndSelected(TabItemSummaryErrors);
            }
        } // SelectSummaryErrorTab()


        void ExitedHandlerForMake(object sender, System.EventArgs e)
        {
            // Exited handlers run on a thread-pool thread, not the UI thread, so every UI change
            // goes through the dispatcher. CurrentOutputSyntaxEditor is cleared there too, by
            // SetCurrentRunningProcess(null).
            InvokeSetCurrentRunningProcess(null);

            // ExitCode is read from the sender, the process that just exited. Code 0 is the only
            // value taken as success, here and in the other two Exited handlers.
            int exitCode = ((Process)sender).ExitCode;

            LogWriter.WriteLog("End of MakeProcess exitCode = " + exitCode.ToString());
            LogWriter.WriteLog("");

            try
            {

                if (exitCode == 0)
                {
                    InvokeWriteLineForMake("--------End of compilation--------");
                    InvokeSetState(StateEnum.MakeJustCompletedNoErrors);

                    // Only a clean build goes on to sampling; queued at Normal priority, RunExe
                    // runs after the lines and state queued above.
                    InvokeRunExe();
                }
                else
                {
                    InvokeWriteLineForMake("--------" + rr.xrMacro("There were compilation errors (Exit code = %1).", exitCode) + "--------");
                    InvokeWriteLineForMake("--------End of compilation--------");
                    InvokeSetState(StateEnum.MakeJustCompletedWithErrors);
                    // A failed build ends the chain here: the errors tab is brought forward if
                    // make wrote to it, and RunExe is not queued.
                    InvokeSelectMakeErrorTab();
                    InvokeEnableButtons();
                }
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("ExitedHandlerForMake"), ex);
                InvokeEnableButtons();
            }
        } // ExitedHandlerForMake()


        void InvokeEnableButtons()
        {
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new DelegateSubZeroStringArguments(EnableMenuItems));
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("InvokeEnableButtons"), ex);
            }
        }


        /// <summary>
        /// On exit code 0 the summary and plots are queued; on any other code the chain stops, with
        /// the sampler errors tab brought forward if it holds text. Both branches end with the same
        /// closing banner.
        /// </summary>
        void ExitedHandlerForExe(object sender, System.EventArgs e)
        {
            string msg = "--------" + rr.xr("999999_End of Stan sampling") + "--------";
            InvokeSetCurrentRunningProcess(null);


            int exitCode = ((Process)sender).ExitCode;

            LogWriter.WriteLog("End of ExeProcess exitCode = " + exitCode.ToString());
            LogWriter.WriteLog("");

            try
            {
                if (exitCode == 0)
                {
                    InvokeSetState(StateEnum.ExeJustCompletedNoErrors);
                    InvokeWriteLineForExe(msg);
                    InvokeRunSummary();
                    // Queued after RunSummary at the same priority, so the plots read output.csv
                    // only after the summary process has been started.
                    InvokeRunPlots();
                }
                else
                {
                    InvokeSetState(StateEnum.ExeJustcompletedWithErrors);
                    InvokeWriteLineForExe("--------" + rr.xrMacro("Errors occurred during sampling (Exit code = %1).", exitCode) + "--------");
                    InvokeWriteLineForExe(msg);
                    InvokeSelectExeErrorTab();
                    InvokeEnableButtons();
                }
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("ExitedHandlerForExe"), ex);
                InvokeEnableButtons();
            }
        } // ExitedHandlerForExe()


        /// <summary>
        /// Runs on the UI thread, either directly after a Start or queued from an Exited handler.
        /// The Stop menu item is shown exactly while a process is recorded.
        /// </summary>
        void SetCurrentRunningProcess(Process theCurrentRunningProcess)
        {
            CurrentRunningProcess = theCurrentRunningProcess;
            // The output editor is cleared on the UI thread together with the process, so Stop
            // never finds a recorded process without its editor.
            if (theCurrentRunningProcess == null) CurrentOutputSyntaxEditor = null;
            MenuShow(MenuItemStop, CurrentRunningProcess != null);
        }

        /// <summary>
        /// Last link of the chain: nothing further is queued after it, whatever the exit code.
        /// </summary>
        void ExitedHandlerForSummary(object sender, System.EventArgs e)
        {
            string msg = "--------" + rr.xr("999999_End of summary") + "--------";
            InvokeSetCurrentRunningProcess(null);

            int exitCode = ((Process)sender).ExitCode;

            LogWriter.WriteLog("End of SummaryProcess exitCode = " + exitCode.ToString());
            LogWriter.WriteLog("");
            try
            {
                if (exitCode == 0)
                {
                    InvokeSetState(StateEnum.SummaryJustCompletedNoErrors);
                    InvokeWriteLineForSummary(msg);
                }
                else
                {
                    InvokeSetState(StateEnum.SummaryJustCompletedWithErrors);
                    InvokeWriteLineForSummary("--------" + rr.xrMacro("999999_Errors occurred while generating the summary (Error code = %1).", exitCode) + "--------");
                    InvokeWriteLineForSummary(msg);
                    InvokeSelectSummaryErrorTab();
                    InvokeEnableButtons();
                }
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("ExitedHandlerForSummary"), ex);
                InvokeEnableButtons();
            }
        } // ExitedHandlerForSummary()


        private void MenuItemStop_Click(object sender, RoutedEventArgs e)
        {
            StopClick();
        } // MenuItemStop_Click()

        /// <summary>
        /// Kills the recorded process; its Exited handler then runs as for any other end and clears
        /// the process. An exception from Kill, such as for a process that has already ended, is
        /// shown in a message box.
        /// </summary>
        void StopClick()
        {
            if (CurrentRunningProcess != null)
            {
                try
                {
                    CurrentRunningProcess.Kill();
                    AppendToSyntaxEditor(CurrentOutputSyntaxEditor, "-----The Stop button was pressed.-----");
                }
                catch (System.Exception ex)
                {
                    Su.ErrorMessageBox(this, "Error in " + GetCaller("StopClick"), ex);
                }
            }
        } // StopClick()


        private void MenuItemPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintSelectedTab();
        }


        /// <summary>
        /// Casts the tab control's selection; a selection that is not a TabItem lands in the catch,
        /// shows a message and returns null.
        /// </summary>
        TabItem GetSelectedTab()
        {
            try
            {
                return (TabItem)TabControlStan.SelectedItem;
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("GetSelectedTab"), ex);
                return null;
            }
        } // GetSelectedTab()


        /// <summary>
        /// Sets the print title on the selected tab's editor and then opens that editor's print
        /// preview; the Plots tab has no editor, so nothing happens there.
        /// </summary>
        void PrintSelectedTab()
        {

            object selectedTab = GetSelectedTab();
            SyntaxEditor selectedSyntaxEditor = GetSyntaxEditor((TabItem)selectedTab);
            if (selectedSyntaxEditor != null)
            {
                string title = this.Title;
                // A title holding a full path such as "C:\m\bern.stan" is cut to "bern.stan", and
                // the current date and time are appended after five spaces.
                if (title.Contains(":\\")) title = Path.GetFileName(title);
                title = title + "     " + System.DateTime.Now.ToString();
                selectedSyntaxEditor.PrintSettings.DocumentTitle = title;
            }
            if (selectedTab == TabItemProgram)
            {
                SyntaxProgram.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemOutputCsv)
            {
                SyntaxOutputCsv.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemData)
            {
                SyntaxData.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemMakeStandardOutput)
            {
                SyntaxMakeStandardOutput.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemMakeErrorOutput)
            {
                SyntaxMakeErrors.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemExeOutput)
            {
                SyntaxExeOutput.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemExeErrors)
            {
                SyntaxExeErrors.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemSummary)
            {
                SyntaxSummary.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemSummaryErrors)
            {
                SyntaxSummaryErrors.ShowPrintPreviewDialog();
            }
            else if (selectedTab == TabItemOptions)
            {
                SyntaxOptions.ShowPrintPreviewDialog();
            }
        } // PrintSelectedTab()


        private void MenuItemSave_Click(object sender, RoutedEventArgs e)
        {
            SaveSelectedTab();
        }


        private void MenuItemSaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveAsSelectedTab();
        }


        /// <summary>
        /// Reads the saved file as a whole and compares it with the editor text exactly; a missing
        /// file, a blank name or a read error counts as a mismatch.
        /// </summary>
        bool DoesProgramEditorContentTextMatchFileContent()
        {
            string pathName = SyntaxProgram.Document.FileName;
            try
            {
                if (!File.Exists(pathName))
                {
                    return false;
                }
                else
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(pathName))
                    {
                        return (reader.ReadToEnd() == SyntaxProgram.Text);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, ex.Message);
                return false;
            }
        } // DoesProgramEditorContentTextMatchFileContent ()


        string SaveProgramIfChanged()
        {
            //
            //  Verify that the program was saved successfully (or was already matching the file)
            //  If not, return an asterisk.
            //
            if (DoesProgramEditorContentTextMatchFileContent()) return "";
            // A mismatch always leads to a save under the current file name, without asking for a
            // new one.
            return SaveProgramUnconditionally();
        } // SaveProgramIfChanged ()


        /// <summary>
        /// Returns "" on success and "*" after showing the error; RunClick and
        /// ProgramOrDataFileSave compare the result with "".
        /// </summary>
        string SaveProgramUnconditionally()
        {
            try
            {
                SyntaxProgram.Document.SaveFile(SyntaxProgram.Document.FileName);
                return "";
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, "Error in " + GetCaller("SaveProgramUnconditionally"), ex);
                return "*";
            }
        } // SaveProgramUnconditionally()


        /// <summary>
        /// The program tab is saved only when its text differs from the file, the data tab asks for
        /// a name when it has none, and any other tab is saved under its current name if modified.
        /// </summary>
        void SaveSelectedTab()
        {
            try
            {
                TabItem aTabItem = this.GetSelectedTab();
                if (aTabItem == TabItemProgram)
                {
                    SaveProgramIfChanged();
                }
                else if (aTabItem == TabItemData)
                {
                    ProgramOrDataFileSave(SyntaxData);
                }
                else if (aTabItem != null)
                {
                    DocumentSaveFile(GetSyntaxEditor(aTabItem));
                }
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, ex.Message);
            }
        } // SaveSelectedTab()


        /// <summary>
        /// Program, data and options use ProgramFileSaveAs, which proposes the program folder and
        /// current name and clears IsModified; the output tabs use
        /// SaveSyntaxEditorAfterAskingWhere. Saving the data under a new name also rewrites the
        /// options' data file line. The title and menus are refreshed at the end for every tab.
        /// </summary>
        void SaveAsSelectedTab()
        {
            TabItem selectedTab = null;
            try
            {
                selectedTab = (TabItem)TabControlStan.SelectedItem;
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, ex.Message);
                return;
            }

            if (selectedTab == TabItemProgram)
            {
                ProgramFileSaveAs(SyntaxProgram, "");
            }
            else if (selectedTab == TabItemData)
            {
                ProgramFileSaveAs(SyntaxData, "");
                UpdateDataFileNameInCommandLine();
            }
            else if (selectedTab == TabItemOptions)
            {
                ProgramFileSaveAs(SyntaxOptions, "");
            }
            else if (selectedTab == TabItemMakeStandardOutput)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxMakeStandardOutput, "");
            }
            else if (selectedTab == TabItemMakeErrorOutput)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxMakeErrors, "");
            }
            else if (selectedTab == TabItemExeOutput)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxExeOutput, "");
            }
            else if (selectedTab == TabItemExeErrors)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxExeErrors, "");
            }
            else if (selectedTab == TabItemOutputCsv)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxOutputCsv, "");
            }
            else if (selectedTab == TabItemSummary)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxSummary, "");
            }
            else if (selectedTab == TabItemSummaryErrors)
            {
                SaveSyntaxEditorAfterAskingWhere(SyntaxSummaryErrors, "");
            }
            UpdateWindowTitle();
            TabSwitched();
        } // SaveAsSelectedTab()


        /// <summary>
        /// A non-blank filePath is saved to directly; a blank one opens a Save dialog with the
        /// filter for the selected tab. Cancelling leaves the editor and its name unchanged, and
        /// errors are shown in a message box.
        /// </summary>
        void SaveSyntaxEditorAfterAskingWhere(SyntaxEditor theSyntaxEditor, string filePath)
        {

            if (!String.IsNullOrWhiteSpace(filePath.Trim()))
            {
                try
                {
                    theSyntaxEditor.Document.SaveFile(filePath);
                    theSyntaxEditor.Document.FileName = filePath;
                }
                catch (System.Exception ex)
                {
                    Su.ErrorMessageBox(this, ex.Message);
                }
            }
            else
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = StanFileDialogFilter();

                Nullable<bool> result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    try
                    {
                        theSyntaxEditor.Document.SaveFile(saveFileDialog.FileName);
                        theSyntaxEditor.Document.FileName = saveFileDialog.FileName;
                    }
                    catch (System.Exception ex)
                    {
                        Su.ErrorMessageBox(this, ex.Message);
                    }
                }
            }
            TabSwitched();
        } // SaveSyntaxEditorAfterAskingWhere()


        private void MenuItemNew_Click(object sender, RoutedEventArgs e)
        {
            NewClick();
        }


        /// <summary>
        /// New acts only on the Data and Program tabs, and only after the unsaved-changes question
        /// did not abort: the data becomes empty and unnamed, and the program becomes the template.
        /// </summary>
        void NewClick()
        {
            SetState(StateEnum.PreMake);
            TabItem selectedTab = this.GetSelectedTab();

            if (selectedTab == TabItemData)
            {
                if (DoYouWantToAbortFileOperation(SyntaxData)) return;
                SyntaxData.Document.SetText("");
                SyntaxData.Document.FileName = "";
            }
            else if (selectedTab == TabItemProgram)
            {
                if (DoYouWantToAbortFileOperation(SyntaxProgram)) return;
                WriteStanTemplate();
            }
        } // NewClick()


        /// <summary>
        /// Builds the dialog filter as pattern|pattern|*.*|*.*, the description and the pattern
        /// being the same text. The Program tab gives "*.Stan|*.Stan|*.*|*.*", and any tab other
        /// than Data, Program and Comments gives "*.txt|*.txt|*.*|*.*".
        /// </summary>
        string StanFileDialogFilter()
        {
            TabItem selectedTab = this.GetSelectedTab();

            if (selectedTab == TabItemData)
            {
                string s = "*.data.R";
                return s + "|" + s + "|*.*|*.*";
            }
            else if (selectedTab == TabItemProgram)
            {
                string s = "*." + ProgramExtension;
                return s + "|" + s + "|*.*|*.*";
            }
            else if (selectedTab == TabItemOutputCsv)
            {
                string s = "*.csv";
                return s + "|" + s + "|*.*|*.*";
            }
            else
            {
                string s = "*.txt";
                return s + "|" + s + "|*.*|*.*";
            }
        } // StanFileDialogFilter()


        /// <summary>
        /// Open acts only on the Program and Data tabs; a declined question or a cancelled dialog
        /// returns "" and leaves the editor as it is. Loading a data file also refreshes the
        /// options' data file line.
        /// </summary>
        private void MenuItemOpen_Click(object sender, RoutedEventArgs e)
        {
            string fileName;

            if (TabItemProgram.IsSelected == true)
            {
                fileName = AskForFileName(SyntaxProgram, "");
                if (!(string.IsNullOrWhiteSpace(fileName)))
                {
                    SyntaxLoadFile(SyntaxProgram, fileName);
                } ;
            }
            else if (TabItemData.IsSelected == true)
            {
                fileName = AskForFileName(SyntaxData, "");
                if (!(string.IsNullOrWhiteSpace(fileName)))
                {
                    SyntaxLoadFile(SyntaxData, fileName);
                    UpdateDataFileNameInCommandLine();
                } ;
            }
        } // MenuItemOpen_Click ()


        /// <summary>
        /// Returns the chosen path, or "" when the save question aborts, the dialog is cancelled or
        /// an error occurs. The state goes back to PreMake even when nothing is opened.
        /// </summary>
        string AskForFileName(SyntaxEditor theSyntaxEditor, string initialFileName)
        {
            SetState(StateEnum.PreMake);

            try
            {
                if (DoYouWantToAbortFileOperation(theSyntaxEditor)) return "";

                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Filter = StanFileDialogFilter();

                try
                {
                    // A given file name opens the dialog in its directory; otherwise the dialog
                    // opens in the program folder. A failure here leaves an empty initial
                    // directory and the dialog still opens.
                    if (initialFileName != "")
                    {
                        openFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(initialFileName);
                    }
                    else
                    {
                        openFileDialog.InitialDirectory = StanFolderWithoutBackslash();
                    }

                }
                catch (System.Exception ex)
                {
                    Su.ErrorMessageBox(this, "Error in " + GetCaller("AskForFileName"), ex);
                    openFileDialog.InitialDirectory = "";
                }

                Nullable<bool> result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    return openFileDialog.FileName;
                }
                else
                    return "";
            }
            catch (System.Exception ex)
            {
                GEHandlerModule.GEHandler(ex);
                return "";
            }
        } // AskForFileName()


        /// <summary>
        /// Returns false only when LoadFile throws, after showing which file could not be read; a
        /// blank name empties the editor and counts as success.
        /// </summary>
        bool SyntaxLoadFile(SyntaxEditor theSyntaxEditor, string fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                theSyntaxEditor.Document.SetText("");
                return true;
            }
            try
            {
                theSyntaxEditor.Document.LoadFile(fileName);
                return true;
            }
            catch (System.Exception ex)
            {
                Su.ErrorMessageBox(this, rr.xrMacro("133_The file, %1, could not be read.", fileName), ex);
                return false;
            }
        } // SyntaxLoadFile ()


        /// <summary>
        /// Returns true when the caller should stop: on Cancel, or on Yes followed by a failed
        /// save. No, or an unmodified editor, lets the operation go on and any changes are lost.
        /// </summary>
        bool DoYouWantToAbortFileOperation(SyntaxEditor theSyntaxEditor)
        {
            //
            //  Check to see whether there has been any unsaved work, including work which was saved and then again modified.
            //
            if (theSyntaxEditor.Document.IsModified == false) return false;

            string msg = null;
            if (theSyntaxEditor.Document.FileName != "")
            {
                msg = rr.xrMacro("11874_%1 has changed. Would you like to save it?", Path.GetFileName(theSyntaxEditor.Document.FileName));
            }
            else
            {
                msg = rr.xr("12176_Do you want to save the contents of the Stan editor?");
            }


            // The window is made topmost while the box is open and then restored to its earlier
            // setting.
            bool topmost = Topmost;
            this.Topmost = true;
            MessageBoxResult answer = MessageBox.Show(msg, "Zenrara", MessageBoxButton.YesNoCancel);
            this.Topmost = topmost;
            switch (answer)
            {
                case MessageBoxResult.Yes:
                    return !(ProgramOrDataFileSave(theSyntaxEditor));

                case MessageBoxResult.No:
                    return false;

                case MessageBoxResult.Cancel:
                    return true;

                default:
                    return false;
            }
        } // DoYouWantToAbortFileOperation()


        /// <summary>
        /// A blank file name goes straight to Save As. Otherwise the program is saved only when it
        /// differs from its file and the data only when modified; any other editor gives false.
        /// </summary>
        bool ProgramOrDataFileSave(SyntaxEditor theSyntaxEditor)
        {
            string msg = Su.Macro(rr.xr("11962_It was not possible to save the file, %1"), theSyntaxEditor.Document.FileName);

            if (String.IsNullOrWhiteSpace(theSyntaxEditor.Document.FileName))
            {
                return ProgramFileSaveAs(theSyntaxEditor, "");
            }

            try
            {
                if (theSyntaxEditor == SyntaxProgram)
                {
                    return SaveProgramIfChanged() == "";
                }
                else if (theSyntaxEditor == SyntaxData)
                {
                    return DocumentSaveFile(SyntaxData);
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                ClassLibrary1.GEHandlerModule.ShowErrorWithPreamble(msg, ex);
                return false;
            }
        } // ProgramOrDataFileSave()


        /// <summary>
        /// Saves under the current file name only when the document is modified; an unmodified
        /// document counts as saved and returns true.
        /// </summary>
        bool DocumentSaveFile(SyntaxEditor editor)
        {
            if (editor.Document.IsModified)
            {
                try
                {
                    editor.Document.SaveFile(editor.Document.FileName);
                    return true;
                }
                catch (System.Exception ex)
                {
                    ClassLibrary1.Su.ErrorMessageBox(this, ex.Message);
                    return false;
                }
            }
            return true;
        } // DocumentSaveFile()


        /// <summary>
        /// The dialog opens in the program folder with the editor's current file name filled in.
        /// After a successful save the editor takes the new name and is marked unmodified; a
        /// cancelled dialog or a failed save returns false.
        /// </summary>
        bool ProgramFileSaveAs(SyntaxEditor theSyntaxEditor, string defaultFileName)
        {

            string msg = rr.xr("12177_It was not possible to save the file.");


            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = StanFileDialogFilter();

            try
            {
                saveFileDialog.InitialDirectory = StanFolderWithoutBackslash();
                saveFileDialog.FileName = Path.GetFileName(theSyntaxEditor.Document.FileName);
                Nullable<bool> result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    try
                    {
                        theSyntaxEditor.Document.SaveFile(saveFileDialog.FileName);
                        theSyntaxEditor.Document.FileName = saveFileDialog.FileName;
                        theSyntaxEditor.Document.IsModified = false;
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        GEHandlerModule.ShowErrorWithPreamble(msg, ex);
                        return false;
                    }
                }
                else return false;
            }
            catch (System.Exception ex)
            {
                GEHandlerModule.GEHandler(ex);
                return false;
            }
        } // ProgramFileSaveAs()


        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            // Replaces everything typed in the options with the defaults and a fresh read-only
            // data file line.
            SyntaxOptions.Document.SetText(DefaultCommandLineArguments());
            AppendDataFileName();
        }

        /// <summary>
        /// Adds a line break and then the quoted data file name as the read-only tail, and puts the
        /// caret at the start of the options. With the defaults and C:\m\bern.data.R the text
        /// becomes method=sample, num_samples=1000 and data file="C:\m\bern.data.R" on three lines.
        /// </summary>
        void AppendDataFileName()
        {
            SyntaxOptions.Document.AppendText(TextChangeTypes.Custom, Environment.NewLine);
            // The name is quoted, so a folder with a space in it stays one sampler argument.
            AppendReadOnlyText(SyntaxOptions, DataFileEquals + "\"" + GetDataFileName() + "\"");
            SyntaxOptions.Focus();
            SyntaxOptions.ActiveView.Selection.StartOffset = 0;
        } // AppendDataFileName()


        void UpdateDataFileNameInCommandLine()
        {
            string s = SyntaxOptions.Document.CurrentSnapshot.Text;
            // The data-file line is found only when a line break comes right before it, so k is at
            // least the length of that line break whenever it matches. With an empty options
            // editor, or a first line that already starts with "data file=", k is -1 or 0 and
            // nothing is rewritten. For example, with "method=sample\r\nnum_samples=1000\r\ndata
            // file=\"a.data.R\"", everything from the last "\r\ndata file=" onward is cut off and
            // then appended again with the current data file name.
            int k = s.LastIndexOf(Environment.NewLine + DataFileEquals);
            if (k > 0)
            {
                SyntaxOptions.Document.SetText(s.Substring(0, k));
                AppendDataFileName();
            }
        } // UpdateDataFileNameInCommandLine()


        /// <summary>
        /// Records the document's end offset before and after the append, so the range covers
        /// exactly the new text: with 33 characters already present and 28 appended, the range runs
        /// from 33 to 61. MakeReadOnly then replaces any earlier read-only range with this one.
        /// </summary>
        void AppendReadOnlyText(SyntaxEditor aSyntaxEditor, string s)
        {
            int start = SyntaxOptions.Document.CurrentSnapshot.SnapshotRange.EndOffset;
            SyntaxOptions.Document.AppendText(TextChangeTypes.Custom, s);
            int end = SyntaxOptions.Document.CurrentSnapshot.SnapshotRange.EndOffset;
            TextSnapshotRange theRO = new TextSnapshotRange(SyntaxOptions.Document.CurrentSnapshot, start, end);
            MakeReadOnly(theRO);
        }


        private void Combo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateChart();
        }


        private void Combo2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateChart();
        }


        /// <summary>
        /// Chooses the chart from the checked radio button; every choice rereads output.csv through
        /// GetSampledValues.
        /// </summary>
        void UpdateChart()
        {
            if (RadioTrace.IsChecked == true)
            {
                ShowTrace();
            }
            else if (RadioHistogram.IsChecked == true)
            {
                ShowHistogram(false);
            }
            else if (RadioPolygon.IsChecked == true)
            {
                ShowHistogram(true);
            }
            else if (RadioScatterplot.IsChecked == true)
            {
                ShowScatterplot();
            }
        } // UpdateChart()


        /// <summary>
        /// Draws the Combo1 column as a black line over the draws in file order; Value2 of each
        /// item is 0.0 and is not bound.
        /// </summary>
        void ShowTrace()
        {
            List<CTrial2> theList = GetSampledValues(Combo1.SelectedIndex, -1);
            flexChart.BeginUpdate();
            flexChart.ItemsSource = theList;
            flexChart.ChartType = ChartType.Line;

            C1.WPF.Chart.Series theSeries = new C1.WPF.Chart.Series { Binding = "Value1", Style = new C1.WPF.Chart.ChartStyle() };

            theSeries.Style.Stroke = System.Windows.Media.Brushes.Black;
            flexChart.Series.Clear();
            flexChart.Series.Add(theSeries);
            flexChart.EndUpdate();
            return;
        } // ShowTrace()


        /// <summary>
        /// Bins the Combo1 column; with polygon true the same data is drawn as a black frequency
        /// polygon instead of bars. The x axis labels use the format "0.0", one decimal place.
        /// </summary>
        void ShowHistogram(bool polygon)
        {
            List<CTrial2> theList = GetSampledValues(Combo1.SelectedIndex, -1);
            flexChart.BeginUpdate();

            flexChart.ItemsSource = theList;
            flexChart.ChartType = ChartType.Histogram;

            C1.WPF.Chart.Histogram theHistogram = new C1.WPF.Chart.Histogram();
            theHistogram.BindingX = "Value1";
            if (polygon)
            {
                theHistogram.AppearanceType = HistogramAppearance.Polygon;
                theHistogram.FrequencyPolygonStyle = new C1.WPF.Chart.ChartStyle() { Stroke = System.Windows.Media.Brushes.Black };
            }
            else
            {
                theHistogram.AppearanceType = HistogramAppearance.Histogram;
            }
            flexChart.Series.Clear();
            flexChart.Series.Add(theHistogram);
            flexChart.AxisX.Format = "0.0";
            flexChart.EndUpdate();
            return;
        } // ShowHistogram()


        /// <summary>
        /// Plots the Combo1 column on the vertical axis (Binding Value1) against the Combo2 column
        /// on the horizontal axis (BindingX Value2).
        /// </summary>
        void ShowScatterplot()
        {
            List<CTrial2> theList = GetSampledValues(Combo1.SelectedIndex, Combo2.SelectedIndex);
            flexChart.Series.Clear();
            flexChart.ChartType = ChartType.Scatter;
            flexChart.ItemsSource = theList;

            C1.WPF.Chart.Series theSeries = new C1.WPF.Chart.Series { Binding = "Value1", BindingX = "Value2" };
            flexChart.Series.Add(theSeries);

            return;
        } // ShowScatterplot()


        /// <summary>
        /// Reads output.csv from the start each time. Lines starting with '#' are skipped, the
        /// first other line is the header, and each later line gives one item. With index2 of -1
        /// only index1 is read and Value2 is 0.0; an index1 of -1, a picker with no selection,
        /// returns an empty list without opening the file.
        /// </summary>
        List<CTrial2> GetSampledValues(int index1, int index2)
        {
            List<CTrial2> theList = new List<CTrial2>();
            if (index1 == -1) return theList;

            using (StreamReader reader = new StreamReader(StanOutputFileName()))
            {
                int rowNumber = 0;
                while (true)
                {
                    if (reader.EndOfStream) break;
                    string t = reader.ReadLine();
                    // A data line "-7.1,0.93,0.25" with index1 of 2 gives Value1 0.25.
                    if (t.First() != '#')
                    {
                        rowNumber = rowNumber + 1;
                        if (rowNumber > 1) // Skip the row of column names.
                        {
                            string[] entries = t.Split(',');
                            double d1 = 0.0;
                            double d2 = 0.0;

                            if (index2 == -1)
                            {
                                // CmdStan writes its numbers with a dot whatever the culture, so
                                // they are parsed in the invariant culture. The first unparsable
                                // entry empties the whole list and writes a message to LabelMsg.
                                if (Double.TryParse(entries[index1], NumberStyles.Float, CultureInfo.InvariantCulture, out d1) == false)
                                {
                                    LabelMsg.Content = rr.xr("12178_Error: Expected the string to be a double, but it isn't.");
                                    return new List<CTrial2>();
                                }
                                theList.Add(new CTrial2(d1, 0.0));
                            }
                            else
                            {

                                if (Double.TryParse(entries[index1], NumberStyles.Float, CultureInfo.InvariantCulture, out d1) == false)
                                {
                                    LabelMsg.Content = rr.xr("12178_Error: Expected the string to be a double, but it isn't.");
                                    return new List<CTrial2>();
                                }
                                if (Double.TryParse(entries[index2], NumberStyles.Float, CultureInfo.InvariantCulture, out d2) == false)
                                {
                                    LabelMsg.Content = rr.xr("12178_Error: Expected the string to be a double, but it isn't.");
                                    return new List<CTrial2>();
                                }
                                theList.Add(new CTrial2(d1, d2));
                            }
                        }
                    }
                }
            }
            return theList;
        } // GetSampledValues()


        private void RadioTrace_Checked(object sender, RoutedEventArgs e)
        {
            // Trace, histogram and polygon use a single column, so the second picker is hidden;
            // each radio button redraws the chart at once.
            Combo2.Visibility = Visibility.Hidden;
            UpdateChart();
        }

        private void RadioHistogram_Checked(object sender, RoutedEventArgs e)
        {
            Combo2.Visibility = Visibility.Hidden;
            UpdateChart();
        }

        private void RadioPolygon_Checked(object sender, RoutedEventArgs e)
        {
            Combo2.Visibility = Visibility.Hidden;
            UpdateChart();
        }

        private void RadioScatterplot_Checked(object sender, RoutedEventArgs e)
        {
            // Only the scatterplot uses the second picker, so it is shown again here.
            Combo2.Visibility = Visibility.Visible;
            UpdateChart();
        }

        void ShowMenuItemsData()
        {
            // Each ShowMenuItems method sets the visible menu items for one tab: Save only when
            // that tab's editor has a file name, New and Open only on Data and Program, Run only
            // on Data, Program and Options, and nothing at all on Plots.
            MenuShow(MenuItemNew, true);
            MenuShow(MenuItemOpen, true);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxData.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, true);
        }


        void ShowMenuItemsProgram()
        {
            MenuShow(MenuItemNew, true);
            MenuShow(MenuItemOpen, true);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxProgram.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, true);
        }


        void ShowMenuItemsOptions()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxOptions.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, true);
        }


        void ShowMenuItemsCompilation()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxMakeStandardOutput.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }


        void ShowMenuItemsCompilationErrors()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxMakeErrors.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }


        void ShowMenuItemsExeOutput()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxExeOutput.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }


        void ShowMenuItemsExeErrors()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxExeErrors.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }


        void ShowMenuItemsOutputCsv()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxOutputCsv.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }


        void ShowMenuItemsSummary()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxSummary.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }

        void ShowMenuItemsSummaryErrors()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, !string.IsNullOrWhiteSpace(SyntaxSummaryErrors.Document.FileName));
            MenuShow(MenuItemSaveAs, true);
            MenuShow(MenuItemPrint, true);
            MenuShow(MenuItemRun, false);
        }

        void ShowMenuItemsPlots()
        {
            MenuShow(MenuItemNew, false);
            MenuShow(MenuItemOpen, false);
            MenuShow(MenuItemSave, false);
            MenuShow(MenuItemSaveAs, false);
            MenuShow(MenuItemPrint, false);
            MenuShow(MenuItemRun, false);
        }


        /// <summary>
        /// Called on every tab change and after Save As, so the menu set and title follow the
        /// selected tab.
        /// </summary>
        void TabSwitched()
        {
            UpdateMenuAndTitle();
        }


        /// <summary>
        /// The Data and Program branches set the title from the file name, and UpdateWindowTitle at
        /// the end sets it again from the selected tab's editor, falling back to the tab header.
        /// </summary>
        void UpdateMenuAndTitle()
        {

            if (GetSelectedTab() == TabItemData)
            {
                ShowMenuItemsData();
                Title = PreventNull(SyntaxData.Document.FileName);
            }
            else if (GetSelectedTab() == TabItemProgram)
            {
                ShowMenuItemsProgram();
                Title = PreventNull(SyntaxProgram.Document.FileName);
            }
            else if (GetSelectedTab() == TabItemExeErrors)
            {
                ShowMenuItemsExeErrors();

            }
            else if (GetSelectedTab() == TabItemMakeErrorOutput)
            {
                ShowMenuItemsCompilationErrors();
            }
            else if (GetSelectedTab() == TabItemMakeStandardOutput)
            {
                ShowMenuItemsCompilation();
            }
            else if (GetSelectedTab() == TabItemPlots)
            {
                ShowMenuItemsPlots();
            }
            else if (GetSelectedTab() == TabItemOptions)
            {
                ShowMenuItemsOptions();
            }
            else if (GetSelectedTab() == TabItemExeOutput)
            {
                ShowMenuItemsExeOutput();
            }
            else if (GetSelectedTab() == TabItemSummaryErrors)
            {
                ShowMenuItemsSummaryErrors();
            }
            else if (GetSelectedTab() == TabItemSummary)
            {
                ShowMenuItemsSummary();
            }
            else if (GetSelectedTab() == TabItemOutputCsv)
            {
                ShowMenuItemsOutputCsv();
            }
            else
            {
                Title = "";
            }
            UpdateWindowTitle();
        }
        

        private void TabControlStan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabSwitched();
        } // TabControlStan_SelectionChanged()


        /// <summary>
        /// A tab without an editor, or an editor without a file name, gives the window the tab's
        /// header passed through Su.Replace_every_string with "_" and "".
        /// </summary>
        void UpdateWindowTitle()
        {
            SyntaxEditor theEditor = GetSyntaxEditor((TabItem)TabControlStan.SelectedItem);
            if (theEditor != null)
            {
                UpdateWindowTitle(theEditor);
            }
            else
            {
                Title = "";
            }
            if (String.IsNullOrWhiteSpace(Title))
            {
                TabItem theTabItem = (TabItem)TabControlStan.SelectedItem;
                Title = Su.Replace_every_string(theTabItem.Header.ToString(), "_", "");
            }
        } // UpdateWindowTitle()


        /// <summary>
        /// Maps the tab control's current selection to its editor; the Plots tab, or any unmatched
        /// item, gives null.
        /// </summary>
        SyntaxEditor GetSyntaxEditor(TabItem theTabItem)
        {
            if (TabControlStan.SelectedItem == TabItemData)
            {
                return SyntaxData;
            }
            else if (TabControlStan.SelectedItem == TabItemProgram)
            {
                return SyntaxProgram;
            }
            else if (TabControlStan.SelectedItem == TabItemExeErrors)
            {
                return SyntaxExeErrors;

            }
            else if (TabControlStan.SelectedItem == TabItemMakeErrorOutput)
            {
                return SyntaxMakeErrors;
            }
            else if (TabControlStan.SelectedItem == TabItemMakeStandardOutput)
            {
                return SyntaxMakeStandardOutput;
            }
            else if (TabControlStan.SelectedItem == TabItemExeOutput)
            {
                return SyntaxExeOutput;
            }
            else if (TabControlStan.SelectedItem == TabItemSummaryErrors)
            {
                return SyntaxSummaryErrors;
            }
            else if (TabControlStan.SelectedItem == TabItemSummary)
            {
                return SyntaxSummary;
            }
            else if (TabControlStan.SelectedItem == TabItemOutputCsv)
            {
                return SyntaxOutputCsv;
            }
            else if (TabControlStan.SelectedItem == TabItemOptions)
            {
                return SyntaxOptions;
            }
            else
            {
                return null;
            }
        }


        void UpdateWindowTitle(SyntaxEditor editor)
        {
            Title = PreventNull(editor.Document.FileName);
        } // UpdateWindowTitle()


        void MenuShow(MenuItem theMenuItem, bool show)
        {
            // Collapsed rather than Hidden, so a hidden menu item takes no space in the menu.
            theMenuItem.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        } // MenuShow()


        /// <summary>
        /// The line number margin turns light blue while the program has unsaved changes and back
        /// to light gray once IsModified is false again.
        /// </summary>
        private void SyntaxStanProgram_DocumentIsModifiedChanged(object sender, RoutedEventArgs e)
        {
            if (SyntaxProgram.Document.IsModified)
            {
                SyntaxProgram.LineNumberMarginBackground = Brushes.LightBlue;
            }
            else
            {
                SyntaxProgram.LineNumberMarginBackground = Brushes.LightGray;
            }
        }


        /// <summary>
        /// The program is asked about first; if that answer aborts, the data question is skipped
        /// and the window stays open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = DoYouWantToAbortFileOperation(SyntaxProgram) || DoYouWantToAbortFileOperation(SyntaxData);
        } // Window_Closing()


        /// <summary>
        /// The names stored here are read by GetPreviousProgramFileName and GetPreviousDataFileName
        /// at the next start when the command line does not supply them.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            CConfig.Config.PreviousProgramFile = PreventNull(SyntaxProgram.Document.FileName);
            CConfig.Config.PreviousDataFile = PreventNull(SyntaxData.Document.FileName);
            CConfig.Config.WriteConfiguration();
        } // Window_Closed()


        string PreventNull(string s)
        {
            if (String.IsNullOrEmpty(s)) return "";
            else return s;
        }


        /// <summary>
        /// Any exception while reading the stored name yields "", which SyntaxLoadFile treats as an
        /// empty editor.
        /// </summary>
        string GetPreviousProgramFileName()
        {
            try
            {
                return CConfig.Config.PreviousProgramFile;
            }
            catch (System.Exception)
            {
                return "";
            }
        } // GetPreviousProgramFileName()


        string GetPreviousDataFileName()
        {
            try
            {
                return CConfig.Config.PreviousDataFile;
            }
            catch (System.Exception)
            {
                return "";
            }
        } // GetPreviousDataFileName()


        /// <summary>
        /// Looks up the CustomReadOnlyRegionTagger stored in the options document's properties,
        /// removes every region it holds and adds the given range if it is non-empty, so at most
        /// one read-only range exists at a time.
        /// </summary>
        void MakeReadOnly(TextSnapshotRange theSnapshotRange)
        {
            if (SyntaxOptions != null)
            {
                CustomReadOnlyRegionTagger theTagger;
                if (SyntaxOptions.Document.Properties.TryGetValue<CustomReadOnlyRegionTagger>(typeof(CustomReadOnlyRegionTagger), out theTagger) == true)
                {
                    theTagger.Clear();
                    if (theSnapshotRange.Length > 0)
                    {
                        theTagger.Add(theSnapshotRange, new ActiproSoftware.Text.Tagging.Implementation.ReadOnlyRegionTag());
                    }
                }
            }
        } // MakeReadOnly()

        /// <summary>
        /// With no argument the compiler fills in the calling member's name; the callers here pass
        /// a name explicitly, which is returned as given.
        /// </summary>
        string GetCaller([CallerMemberName]string caller = null)
        {
            return caller;
        }


        /// <summary>
        /// Help opens only for a control under the mouse with a non-empty Tag, and counts as shown
        /// only when HelpHelper reports success.
        /// </summary>
        bool ShowHelpIfPresent(Control c)
        {
            return ((c != null) && (c.IsMouseOver == true) && (c.Tag != null) && (string.IsNullOrEmpty(c.Tag.ToString()) == false) && (HelpHelper.ShowByFileNameOrContextID(c.Tag.ToString()) == true));
        }


        bool ShowHelpIfPresent(TextBlock c)
        {
            return ((c != null) && (c.IsMouseOver == true) && (c.Tag != null) && (string.IsNullOrEmpty(c.Tag.ToString()) == false) && (HelpHelper.ShowByFileNameOrContextID(c.Tag.ToString()) == true));
        }


        bool ShowHelpIfPresent(ToolBarTray c)
        {
            return ((c != null) && (c.IsMouseOver == true) && (c.Tag != null) && (string.IsNullOrEmpty(c.Tag.ToString()) == false) && (HelpHelper.ShowByFileNameOrContextID(c.Tag.ToString()) == true));
        }


        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than F1 pass through. For F1, menu items are tried before tabs, and the
            // first one under the mouse whose help opens ends the search; if none does, Handled is
            // reset so the key goes on.
            if (e.Key != Key.F1)
            {
                e.Handled = false;
                return;
            }

            e.Handled = true; // Don't give the function key to a syntax editor, which might not recognize
            // F1 as a help function, forcing a control to be checked in the next block
            // of statements.

            if (ShowHelpIfPresent(MenuItemNew)) return;
            if (ShowHelpIfPresent(MenuItemOpen)) return;
            if (ShowHelpIfPresent(MenuItemSave)) return;
            if (ShowHelpIfPresent(MenuItemSaveAs)) return;
            if (ShowHelpIfPresent(MenuItemPrint)) return;
            if (ShowHelpIfPresent(MenuItemRun)) return;
            if (ShowHelpIfPresent(MenuItemStop)) return;
            if (ShowHelpIfPresent(MenuItemHelp)) return;
            if (ShowHelpIfPresent(MenuItemAbout)) return;

            if (ShowHelpIfPresent(TabItemData)) return;
            if (ShowHelpIfPresent(TabItemProgram)) return;
            if (ShowHelpIfPresent(TabItemOptions)) return;
            if (ShowHelpIfPresent(TabItemMakeStandardOutput)) return;
            if (ShowHelpIfPresent(TabItemMakeErrorOutput)) return;
            if (ShowHelpIfPresent(TabItemExeOutput)) return;
            if (ShowHelpIfPresent(TabItemExeErrors)) return;
            if (ShowHelpIfPresent(TabItemOutputCsv)) return;
            if (ShowHelpIfPresent(TabItemSummary)) return;
            if (ShowHelpIfPresent(TabItemSummaryErrors)) return;
            if (ShowHelpIfPresent(TabItemPlots)) return;

            e.Handled = false;
            return;
        } // Window_KeyDown()


        private void MenuItemHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page for the CmdStan interface by its file name.
            Su.ShowHelpByFileName("interface-to-cmdStan.html");
        }


        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            // The About window is created on first use and kept in frmAbout for later clicks.
            if (frmAbout == null)
            {
                frmAbout = new formclass_frmAbout();
            }
            frmAbout.ShowDialog();
        }

    } // class MainWindow
} // namespace StanIDE

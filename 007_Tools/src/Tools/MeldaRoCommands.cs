/*
 * Defines the application's shared WPF routed commands as static, read-only properties that the
 * type's static constructor builds once. Every command gets the same string as its text and its
 * name, and is owned by this class. A few commands also get default keyboard gestures: Alt+Return
 * for Edit, F2 for EditTagNames, Ctrl+G and Ctrl+U for grouping and dispersing, Ctrl+Space for
 * Panning, and Alt+arrow keys for the four Align commands. Every other command has no shortcut
 * unless one is added elsewhere.
 */
namespace MeldaRo.Tools
{
    using System;
    using System.Windows.Input;

    public static class MeldaRoCommands
    {
        static MeldaRoCommands()
        {
            // The static constructor runs before any property is first read, so callers always see
            // fully built commands with their gestures already attached.
            Edit = CreateCommand("Edit");
            Edit.InputGestures.Add(new KeyGesture(Key.Return, ModifierKeys.Alt));
            EditTagNames = CreateCommand("EditTagNames");
            EditTagNames.InputGestures.Add(new KeyGesture(Key.F2));
            // The string passed to CreateCommand becomes both the visible text and the command
            // name, so names with spaces, such as this one, keep those spaces in the name.
            AddToFavorites = CreateCommand("Add to Favorites");
            EditReportFrontPage = CreateCommand("Edit Report Front Page");
            EditProjectDescription = CreateCommand("Edit Project description");
            EditLogMessages = CreateCommand("Edit Log Messages");
            OpenUserManager = CreateCommand("Open User Manager");
            CreateNewCustomElement = CreateCommand("CreateNewCustomElement");
            ResetStation = CreateCommand("Reset Station");
            HardwareState = CreateCommand("Hardware Status");
            ConvertCPU = CreateCommand("Convert CPU");
            GroupingItems = CreateCommand("Grouping Items");
            GroupingItems.InputGestures.Add(new KeyGesture(Key.G, ModifierKeys.Control));
            DisperseItems = CreateCommand("Disperse Items");
            DisperseItems.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control));
            SaveAsNewCustomFunctionBlock = CreateCommand("Save As New Custom Function Block");
            Panning = CreateCommand("Panning");
            Panning.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));
            AlignLeft = CreateCommand("Align Left");
            AlignRight = CreateCommand("Align Right");
            AlignTop = CreateCommand("Align Top");
            AlignBottom = CreateCommand("Align Bottom");
            // The Align gestures are added after all four commands exist. Alt plus an arrow key
            // aligns toward that direction, for example Alt+Left for AlignLeft.
            AlignLeft.InputGestures.Add(new KeyGesture(Key.Left, ModifierKeys.Alt));
            AlignRight.InputGestures.Add(new KeyGesture(Key.Right, ModifierKeys.Alt));
            AlignTop.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Alt));
            AlignBottom.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Alt));
            ForceInput = CreateCommand("Force Input");
            ForceToggle = CreateCommand("Force Toggle");
            DeactivateForcing = CreateCommand("Deactivate Forcing");
            StartLogicAnalyzer = CreateCommand("Start Logic Analyzer");
        }

        /// <summary>
        /// Uses one string for both the text and the name, and registers this class as the owner
        /// type.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name)
        {
            return new RoutedUICommand(name, name, typeof(MeldaRoCommands));
        }

        /// <summary>
        /// Each property is get-only, so it can only be assigned in the static constructor; every
        /// command instance is created once for the process.
        /// </summary>
        public static RoutedUICommand AddToFavorites { get; }
        public static RoutedUICommand AlignBottom { get; }
        public static RoutedUICommand AlignLeft { get; }
        public static RoutedUICommand AlignRight { get; }
        public static RoutedUICommand AlignTop { get; }
        public static RoutedUICommand ConvertCPU { get; }
        public static RoutedUICommand CreateNewCustomElement { get; }
        public static RoutedUICommand DeactivateForcing { get; }
        public static RoutedUICommand DisperseItems { get; }
        public static RoutedUICommand Edit { get; }
        public static RoutedUICommand EditTagNames { get; }
        public static RoutedUICommand EditLogMessages { get; }
        public static RoutedUICommand EditProjectDescription { get; }
        public static RoutedUICommand EditReportFrontPage { get; }
        public static RoutedUICommand ForceInput { get; }
        public static RoutedUICommand ForceToggle { get; }
        public static RoutedUICommand GroupingItems { get; }
        public static RoutedUICommand HardwareState { get; }
        public static RoutedUICommand OpenUserManager { get; }
        public static RoutedUICommand Panning { get; }
        public static RoutedUICommand ResetStation { get; }
        public static RoutedUICommand SaveAsNewCustomFunctionBlock { get; }
        public static RoutedUICommand StartLogicAnalyzer { get; }
    }
}

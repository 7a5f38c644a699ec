/*
 * Replaces the standard WPF message box with a themed modal dialog. Show moves the call onto the
 * UI thread and stores the message and details in static fields. It then builds a private
 * instance, whose constructor reads those fields back and sets the text, the details expander, the
 * buttons, the icon and the title. The button set decides which of the three buttons are visible
 * and what each click returns, and the Loaded handler moves focus when a later button is requested
 * as default. Closing without a click falls back to a result that fits the button set.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldaRo.Gui.Views.Dialog
{
    public sealed partial class MsgBox
    {
        static MsgBox()
        {
            ShowMessage = true;
        }

        /// <summary>
        /// Starts true from the static constructor; while false, Show still records the message and
        /// details but displays nothing and returns MessageBoxResult.None.
        /// </summary>
        public static bool ShowMessage { get; set; }

        public static MessageBoxResult Show(string message,
                                            string title = "",
                                            MessageBoxButton messageBoxButton = MessageBoxButton.OK,
                                            MessageBoxImage messageBoxImage = MessageBoxImage.Hand,
                                            string details = "",
                                            MessageBoxResult defaultButton = MessageBoxResult.None,
                                            Window owner = null,
                                            bool closeIfConnectedIsAborted = false)
        {
            var result = MessageBoxResult.None;
            // From a worker thread the method calls itself again through Dispatcher.Invoke, so the
            // dialog is always built on the UI thread and the caller blocks until it closes and
            // gets the same result.
            if (!Application.Current.CheckAccess())
            {
                result = (MessageBoxResult) Application.Current.Dispatcher.Invoke(
                    new Func<MessageBoxResult>(
                        () =>
                            {
                                return Show(message, title, messageBoxButton, messageBoxImage, details,
                                            defaultButton, owner, closeIfConnectedIsAborted);
                            }));
            }
            else
            {
                // The private constructor reads these static fields instead of taking them as
                // arguments, so they must be assigned before the box is constructed.
                lastMessage = message;
                lastDetails = details;

                if (ShowMessage)
                {
                    // Any override cursor, such as a wait cursor, is cleared while the modal box
                    // is open and put back after ShowDialog returns.
                    var lastCursor = Mouse.OverrideCursor;
                    Mouse.OverrideCursor = null;

                    var box = new MsgBox(title, messageBoxButton, messageBoxImage, defaultButton, owner);
                    if (closeIfConnectedIsAborted)
                    {
                        // When the connection is already down, the box is never shown and Cancel
                        // is returned at once.
                        if (!GuiData.Instance.Settings.Connection.IsConnected)
                            return MessageBoxResult.Cancel;
                        // Closing from this handler goes through OnClosing without a click, so the
                        // caller receives the fallback result for the button set, for example
                        // Cancel for OKCancel.
                        GuiData.Instance.Settings.PropertyChanged += (sender, args) =>
                            {
                                if (args.PropertyName == "IsConnected" &&
                                    !GuiData.Instance.Settings.Connection.IsConnected)
                                {
                                    box.Close();
                                }
                            };
                    }

                    box.ShowDialog();
                    // Set either by one of the click handlers or by the fallback in OnClosing, so
                    // after ShowDialog it is no longer None.
                    result = box.myResult;
                    Mouse.OverrideCursor = lastCursor;
                }
            }
            return result;
        }

        #region Events

        /// <summary>
        /// The constructor always makes the first visible button the default. This handler
        /// overrides that only for a Cancel or No default with a button set that contains it; any
        /// other combination keeps the first button. For example, YesNoCancel with No focuses the
        /// middle button, so Enter returns No.
        /// </summary>
        private void MsgBoxOnLoaded(object sender, RoutedEventArgs e)
        {
            switch (myDefaultButton)
            {
                case MessageBoxResult.Cancel:
                    switch (myButtons)
                    {
                        case MessageBoxButton.OKCancel:
                        case MessageBoxButton.YesNoCancel:
                            myButtonRight.Focus();
                            myButtonRight.IsDefault = true;
                            myButtonLeft.IsDefault = false;
                            break;
                    }
                    break;
                case MessageBoxResult.No:
                    switch (myButtons)
                    {
                        case MessageBoxButton.YesNoCancel:
                            myButtonMiddle.Focus();
                            myButtonMiddle.IsDefault = true;
                            myButtonLeft.IsDefault = false;
                            break;

                        case MessageBoxButton.YesNo:
                            myButtonRight.Focus();
                            myButtonLeft.IsDefault = false;
                            myButtonRight.IsDefault = true;
                            // Clearing IsCancel keeps the right button from being both the default
                            // and the cancel button.
                            myButtonRight.IsCancel = false;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The left button is hidden for the OK set, so only the three sets that show it are mapped
        /// here.
        /// </summary>
        private void OnClickLeft(object sender, RoutedEventArgs e)
        {
            switch (myButtons)
            {
                case MessageBoxButton.OKCancel:
                    myResult = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNoCancel:
                    myResult = MessageBoxResult.Yes;
                    break;
                case MessageBoxButton.YesNo:
                    myResult = MessageBoxResult.Yes;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Close();
        }

        /// <summary>
        /// The middle button is visible only for YesNoCancel, which is the only case handled here.
        /// </summary>
        private void OnClickMiddle(object sender, RoutedEventArgs e)
        {
            switch (myButtons)
            {
                case MessageBoxButton.YesNoCancel:
                    myResult = MessageBoxResult.No;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Close();
        }

        /// <summary>
        /// The right button is always the last choice, and for the OK set it is the only button.
        /// </summary>
        private void OnClickRight(object sender, RoutedEventArgs e)
        {
            switch (myButtons)
            {
                case MessageBoxButton.OK:
                    myResult = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    myResult = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNoCancel:
                    myResult = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    myResult = MessageBoxResult.No;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Close();
        }

        /// <summary>
        /// Runs on every close, including after a click. myResult is still None only when the
        /// window was closed another way, such as the title-bar button or the connection handler.
        /// In that case it becomes the least committal answer: OK for OK, Cancel for OKCancel and
        /// YesNoCancel, and No for YesNo.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (myResult == MessageBoxResult.None)
            {
                switch (myButtons)
                {
                    case MessageBoxButton.OK:
                        myResult = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNoCancel:
                        myResult = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        myResult = MessageBoxResult.No;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion

        #region Member

        /// <summary>
        /// Static, so they are shared by every box and hold whatever the last Show call passed in.
        /// </summary>
        private static string lastDetails;
        private static string lastMessage;
        private readonly MessageBoxButton myButtons;
        private readonly MessageBoxResult myDefaultButton;
        private MessageBoxResult myResult;

        /// <summary>
        /// The owner is handed to the base class constructor, and the message text comes from the
        /// static fields instead of a parameter.
        /// </summary>
        private MsgBox(string title, MessageBoxButton buttons, MessageBoxImage image,
                       MessageBoxResult defaultButton, Window owner) : base(owner)
        {
            InitializeComponent();
            myMessage.Text = lastMessage;

            // Hidden still keeps the expander's layout space when there are no details, and the
            // window can only be resized when details exist.
            myExpander.Visibility = string.IsNullOrEmpty(lastDetails) ? Visibility.Hidden : Visibility.Visible;
            myExpander.Header = Gui.Resources.Resource.GuiDetails;
            myDetails.Text = lastDetails;
            ResizeMode = string.IsNullOrEmpty(lastDetails) ? ResizeMode.NoResize : ResizeMode.CanResize;

            myResult = MessageBoxResult.None;
            myButtons = buttons;

            // The right button is always visible. In every set the first visible button gets focus
            // and IsDefault, and in the multi-button sets the right button also gets IsCancel.
            switch (myButtons)
            {
                case MessageBoxButton.OK:
                    myButtonLeft.Visibility = Visibility.Collapsed;
                    myButtonMiddle.Visibility = Visibility.Collapsed;
                    myButtonRight.Visibility = Visibility.Visible;
                    myButtonRight.Content = Gui.Resources.Resource.GuiOK;
                    myButtonRight.Focus();
                    myButtonRight.IsDefault = true;
                    break;
                    
                case MessageBoxButton.OKCancel:
                    myButtonLeft.Visibility = Visibility.Visible;
                    myButtonLeft.Content = Gui.Resources.Resource.GuiOK;
                    myButtonLeft.Focus();
                    myButtonLeft.IsDefault = true;
                    myButtonMiddle.Visibility = Visibility.Collapsed;
                    myButtonRight.Visibility = Visibility.Visible;
                    myButtonRight.Content = Gui.Resources.Resource.GuiCancel;
                    myButtonRight.IsCancel = true;
                    break;
                    
                case MessageBoxButton.YesNoCancel:
                    myButtonLeft.Visibility = Visibility.Visible;
                    myButtonLeft.Content = Gui.Resources.Resource.GuiYes;
                    myButtonLeft.Focus();
                    myButtonLeft.IsDefault = true;
                    myButtonMiddle.Visibility = Visibility.Visible;
                    myButtonMiddle.Content = Gui.Resources.Resource.GuiNo;
                    myButtonRight.Visibility = Visibility.Visible;
                    myButtonRight.Content = Gui.Resources.Resource.GuiCancel;
                    myButtonRight.IsCancel = true;
                    break;
                    
                case MessageBoxButton.YesNo:
                    myButtonLeft.Visibility = Visibility.Visible;
                    myButtonLeft.Content = Gui.Resources.Resource.GuiYes;
                    myButtonLeft.Focus();
                    myButtonLeft.IsDefault = true;
                    myButtonMiddle.Visibility = Visibility.Collapsed;
                    myButtonRight.Visibility = Visibility.Visible;
                    myButtonRight.Content = Gui.Resources.Resource.GuiNo;
                    myButtonRight.IsCancel = true;
                    break;
                
                default:
                    // Only the four MessageBoxButton values above are supported; any other value
                    // throws.
                    throw new ArgumentOutOfRangeException();
            }

            myDefaultButton = defaultButton;

            string defaultTitle=String.Empty;
            
            // The image chooses both the icon resource and a fallback title. The enum aliases
            // Error and Stop share Hand's value, Warning shares Exclamation's and Information
            // shares Asterisk's, so they land in the same cases. None leaves the icon unset and
            // the fallback title empty.
            switch (image)
            {
                case MessageBoxImage.Hand:
                    defaultTitle = Gui.Resources.Resource.GuiMessageBoxError;
                    myIcon.Icon = FindResource("MessageBoxHand");
                    break;
                    
                case MessageBoxImage.Question:
                    defaultTitle = Gui.Resources.Resource.GuiMessageBoxQuestion;
                    myIcon.Icon = FindResource("MessageBoxQuestion");
                    break;
                
                case MessageBoxImage.Exclamation:
                    defaultTitle = Gui.Resources.Resource.GuiMessageBoxWarning;
                    myIcon.Icon = FindResource("MessageBoxExclamation");
                    break;
                
                case MessageBoxImage.Asterisk:
                    defaultTitle = Gui.Resources.Resource.GuiMessageBoxInformation;
                    myIcon.Icon = FindResource("MessageBoxAsterisk");
                    break;

                case MessageBoxImage.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("image");
            }

            // A caller-supplied title wins unless it is null, empty or whitespace; for example,
            // Show("x") with the default Hand image gets the error title.
            Title = string.IsNullOrWhiteSpace(title) ? defaultTitle : title;
        }

        #endregion
    }
}

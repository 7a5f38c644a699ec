namespace MeldaRo.ProjectConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Xml.Linq;

    using Gui.Interfaces;

    using Global.Contracts;
    using Global.Contracts.GUI.Extensions;

    using Interfaces;
    using Interfaces.Configuration;

    using Tools;
    using Tools.Safe;
    using Tools.Safe.Serialization;
    using Tools.Undo;

    using ObjectRepository.Interfaces;

    /// <summary>
    /// This class represents a collection of ioFactories.
    /// </summary>
    [ConfigurationTag("Library")]
    public abstract class ItemFactoryLibrary : ConfigurationItemBase, IItemFactoryLibrary
    {
        /// <summary>
        /// The different library modes
        /// </summary>
        private readonly LibraryMode[] myLibraryPasswordModes = new[] { LibraryMode.Edit, LibraryMode.Show, LibraryMode.Use };

        /// <summary>
        /// The passwords as dictionary.
        /// </summary>
        private readonly Dictionary<LibraryMode, Password> myPasswords;

        /// <summary>
        /// The library mode.
        /// </summary>
        private LibraryMode myLibraryMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemFactoryLibrary"/> class.
        /// </summary>
        protected ItemFactoryLibrary()
        {
            GetPasswordCommand = new RelayCommand(GetPasswordExecuted);
            SaveLibraryCommand = new RelayCommand(SaveLibrary);

            Factories = new ObservableCollectionEx<IItemFactory>();
            Factories.SynchronizeCollectionTo(Children);

            myLibraryMode = LibraryMode.Edit;

            // Setup the passwords.
            myPasswords = new Dictionary<LibraryMode, Password>();
            foreach (LibraryMode libraryMode in Enum.GetValues(typeof(LibraryMode)))
            {
                myPasswords.Add(libraryMode, new Password());
            }
        }

        /// <summary>
        /// Gets the sub-devices.
        /// </summary>
        public ICollectionChanged<IItemFactory> Factories { get; private set; }

        /// <summary>
        /// Gets the get password command.
        /// </summary>
        [UsedImplicitly]
        public RelayCommand GetPasswordCommand { get; private set; }

        /// <summary>
        /// The current version of this library.
        /// </summary>
        protected abstract Double CurrentVersion { get; }

        /// <summary>
        /// The file filter for saving this library.
        /// </summary>
        protected abstract String FileFilter { get; }

        /// <summary>
        /// Gets or sets the gui configuration.
        /// </summary>
        /// <value>The configuration of this Project Item as XElement.</value>
        public override XElement GuiConfiguration
        {
            get
            {
                // Add passwords.
                XElement library = base.GuiConfiguration;
                foreach (LibraryMode libraryPasswordMode in myLibraryPasswordModes)
                {
                    library.Add(new XAttribute(libraryPasswordMode.ToString(), myPasswords[libraryPasswordMode].AsString()));
                }

                // Encrypt node.
                XElement libraryNode = new XElement("Library");
                foreach (IItemFactory factory in Factories)
                {
                    libraryNode.Add(factory.GuiConfiguration);
                }

                library.Add(libraryNode.CompressEncrypt(myPasswords[LibraryMode.Use].Content));

                // Add dynamic resources.
                library.Add(Project.CurrentProject.DynamicResources.GetConfigurationFor(this));

                return library;
            }

            set
            {
                base.GuiConfiguration = value;

                XElement libraryNode = value.Element("Library");

                // New permission system applied.
                if (libraryNode != null)
                {
                    // Old method -> Convert.
                    if (!libraryNode.HasElements)
                    {
                        // Set passwords.
                        LibraryMode = LibraryMode.Protected;
                        foreach (LibraryMode libraryPasswordMode in myLibraryPasswordModes)
                        {
                            Password password = myPasswords[libraryPasswordMode];
                            String content = value.Attribute(libraryPasswordMode.ToString()).Value;
                            password.SetPassword(content);

                            if (password.IsOpen && libraryPasswordMode > LibraryMode)
                            {
                                myLibraryMode = libraryPasswordMode;
                            }
                        }

                        // Select the node for decryption.
                        libraryNode = value.Element("Library").DecryptDecompress(myPasswords[LibraryMode.Use].Content);
                    }

                    foreach (XElement xmlConfig in libraryNode.Elements())
                    {
                        IItemFactory factory = (IItemFactory)xmlConfig.CreateConfigurationItemFromXml();
                        factory.Library = this;
                        Factories.Add(factory);
                    }
                }

                // Load resources.
                XElement resourcesNode = value.Element("DynamicResources");
                if (resourcesNode != null)
                {
                    Project.CurrentProject.DynamicResources.Configuration = resourcesNode;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this library is outdated.
        /// </summary>
        public Boolean IsOutDated
        {
            get
            {
                return Version < CurrentVersion;
            }
        }

        /// <summary>
        /// Gets or sets the library mode.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(Gui.Interfaces.DisplayTypes.Enum, 0, "", "", true, null)]
        public LibraryMode LibraryMode
        {
            get
            {
                return myLibraryMode;
            }

            set
            {
                AddToUndoManager(
                    "LibraryMode",
                    LibraryMode,
                    value,
                     () =>
                     {
                         if (!myPasswords[value].IsOpen)
                         {
                             // This causes a exception of invalid thread.
                             Application.Current.Dispatcher.BeginInvoke(new Action<LibraryMode, LibraryMode>(CheckPassword), myLibraryMode, value);
                         }

                         myLibraryMode = value;
                         OnPropertyChanged("LibraryMode");
                         OnPropertyChanged("PasswordEditMode");
                         OnPropertyChanged("PasswordShowMode");
                         OnPropertyChanged("PasswordUseMode");
                     });
            }
        }

        /// <summary>
        /// Gets a value indicating whether password edit mode.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(Gui.Interfaces.DisplayTypes.Hyperlink, 1, "", "", true, null, CommandName = "ChangePassword", VisibleBinding = "PasswordEditMode", CommandPath = "GetPasswordCommand", CommandParameter = LibraryMode.Edit)]
        public Boolean PasswordEditMode
        {
            get { return LibraryMode == LibraryMode.Edit; }
        }

        /// <summary>
        /// Gets a value indicating whether password show mode.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(Gui.Interfaces.DisplayTypes.Hyperlink, 2, "", "", true, null, CommandName = "ChangePassword", VisibleBinding = "PasswordShowMode", CommandPath = "GetPasswordCommand", CommandParameter = LibraryMode.Show)]
        public Boolean PasswordShowMode
        {
            get { return LibraryMode == LibraryMode.Show || PasswordEditMode; }
        }

        /// <summary>
        /// Gets a value indicating whether password use mode.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(Gui.Interfaces.DisplayTypes.Hyperlink, 3, "", "", true, null, CommandName = "ChangePassword", VisibleBinding = "PasswordUseMode", CommandPath = "GetPasswordCommand", CommandParameter = LibraryMode.Use)]
        public Boolean PasswordUseMode
        {
            get { return LibraryMode == LibraryMode.Use || PasswordShowMode; }
        }

        /// <summary>
        /// Gets a value indicating whether save library button.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Misc, 0)]
        [DisplayType(Gui.Interfaces.DisplayTypes.Hyperlink, 2, "", "", true, null, CommandName = "SaveAs", VisibleBinding = "SaveLibraryButton", CommandPath = "SaveLibraryCommand")]
        public Boolean SaveLibraryButton
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the save library command.
        /// </summary>
        [UsedImplicitly]
        public RelayCommand SaveLibraryCommand { get; private set; }

        /// <summary>
        /// Gets or sets the version of this library.
        /// </summary>
        [SerializationType]
        public Double Version { get; set; }

        /// <summary>
        /// Adds the specified io.
        /// </summary>
        /// <param name="configItemIo">The configuration item IO to add.</param>
        public void AddFactory(IItemFactory configItemIo)
        {
            configItemIo.Library = this;
            configItemIo.TagName = Factories.GetUniqueName(configItemIo.Name);
            UndoManager.Current.AddItem(new UndoItem(RemoveFactoryUndo, AddFactoryUndo, configItemIo, configItemIo));
        }

        /// <summary>
        /// Determines whether this instance can remove a factory.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can remove factory; otherwise, <c>false</c>.
        /// </returns>
        public Boolean CanRemoveFactory()
        {
            return LibraryMode == LibraryMode.Edit;
        }

        /// <summary>
        /// Sets this library to the given mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void ChangeLibraryMode(LibraryMode mode)
        {
            myLibraryMode = mode;

            SetPasswordModeOpen(mode);
        }

        /// <summary>
        /// Removes the factory.
        /// </summary>
        /// <param name="configItemIo">The configuration item IO.</param>
        public void RemoveFactory(IItemFactory configItemIo)
        {
            UndoManager.Current.AddItem(new UndoItem(AddFactoryUndo, RemoveFactoryUndo, configItemIo, configItemIo));
        }

        /// <summary>
        /// Upgrade this library.
        /// </summary>
        public void Upgrade()
        {
            Version = CurrentVersion;
            foreach (IItemFactory factory in Factories)
            {
                factory.Upgrade();
            }
        }

        /// <summary>
        /// The add factory undo method.
        /// </summary>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="args">
        /// The args object.
        /// </param>
        private void AddFactoryUndo(Object sender, EventArgs args)
        {
            Factories.Add((IItemFactory)sender);
        }

        /// <summary>
        /// Checks the password.
        /// </summary>
        /// <param name="oldMode">The old mode.</param>
        /// <param name="newMode">The new mode.</param>
        private void CheckPassword(LibraryMode oldMode, LibraryMode newMode)
        {
            // Check if there is a valid password.
            Password password = myPasswords[newMode];
            if (!password.IsOpen)
            {
                String editPassword = Locator.GetService<IDialogFactory>().RequestPassword();
                // If so, set's this and all other modes to the correct state
                if (password.CheckPassword(editPassword))
                {
                    SetPasswordModeOpen(newMode);
                }
            }

            // If anything fails -> set library back.
            LibraryMode = password.IsOpen ? newMode : oldMode;
        }

        /// <summary>
        /// Gets the password from the gui and changes the library mode if correct.
        /// </summary>
        /// <param name="commandParameter">The command parameter.</param>
        private void GetPasswordExecuted(Object commandParameter)
        {
            LibraryMode libraryPasswordMode = (LibraryMode)commandParameter;

            String content = Locator.GetService<IDialogFactory>().RequestPasswordChange(myPasswords[libraryPasswordMode].AsString());

            myPasswords[libraryPasswordMode].SetPassword(content);
            SetPasswordModeOpen(libraryPasswordMode);
        }

        /// <summary>
        /// The remove factory undo method.
        /// </summary>
        /// <param name="sender">
        /// The sender object.
        /// </param>
        /// <param name="args">
        /// The args object.
        /// </param>
        private void RemoveFactoryUndo(Object sender, EventArgs args)
        {
            Factories.Remove((IItemFactory)sender);
        }

        /// <summary>
        /// Saves the library in it's current state.
        /// </summary>
        /// <param name="o">The o.</param>
        private void SaveLibrary(Object o)
        {
            String fileName = Locator.GetService<IDialogFactory>().SaveFileDialog(FileFilter, Name);

            if (!String.IsNullOrEmpty(fileName))
            {
                XDocumentPortal.Save(fileName, new XDocument(GuiConfiguration));
            }
        }

        /// <summary>
        /// Sets all modes &lt;= the current one to true.
        /// </summary>
        /// <param name="mode">The mode.</param>
        private void SetPasswordModeOpen(LibraryMode mode)
        {
            foreach (LibraryMode passwordMode in Enum.GetValues(typeof(LibraryMode)))
            {
                if (passwordMode <= mode)
                {
                    myPasswords[passwordMode].IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Represents a password for a possible different library mode.
        /// </summary>
        private sealed class Password
        {
            private static readonly Byte[] EmptyHash = Encryption.GetHash(String.Empty);

            private Boolean myIsOpen;

            /// <summary>
            /// Initializes a new instance of the <see cref="Password"/> class.
            /// </summary>
            public Password()
            {
                Content = EmptyHash;
            }

            /// <summary>
            /// Gets the hash of the password.
            /// </summary>
            public Byte[] Content { get; private set; }

            /// <summary>
            /// Gets a value indicating whether this instance is open.
            /// </summary>
            /// The instance is considered open, if the password hash equals the hash of an empty string.
            public Boolean IsOpen
            {
                get
                {
                    // Check for open.
                    return myIsOpen || Encryption.IsPasswordCorrect(Content, EmptyHash);
                }

                set
                {
                    myIsOpen |= value;
                }
            }

            /// <summary>
            /// Gets this password as string.
            /// </summary>
            /// <returns>The password as string.</returns>
            public String AsString()
            {
                return Convert.ToBase64String(Content);
            }

            /// <summary>
            /// Determines whether the specified password is correct or not.
            /// </summary>
            /// <param name="password">The password.</param>
            /// <returns><c>true</c> if the given password is valid; <c>false</c> otherwise.</returns>
            public Boolean CheckPassword(String password)
            {
                return (String.IsNullOrEmpty(password) == false) && Encryption.IsPasswordCorrect(Content, password);
            }

            /// <summary>
            /// Sets the specified password as new password.
            /// </summary>
            /// <param name="password">The new password.</param>
            public void SetPassword(String password)
            {
                Content = Convert.FromBase64String(password);
            }
        }
    }
}

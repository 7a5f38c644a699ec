/*
 * Abstract base for configured I/O points. It holds the hardware module link, error and status
 * flags, the module position and the input and output counts, and derives BaseType, NumberOfPorts
 * and IsDualChannel from those counts. The constructor makes the item its own container and its
 * own only hardware port provider, so IsContainerOtherElement is false until IoContainer is set to
 * something else. Flag and count setters report through OnPropertyChangedNotDirty, while
 * ModulePosition goes through OnPropertyAndProjectCrcChanged. A handler on the item's own
 * PropertyChanged tells a module implementing IHardwareModuleWithIos when a testing-parameter
 * property changes.
 */
using MeldaRo.Communication.Interfaces;
using MeldaRo.Compiler;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Serialization;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    [UserControlView("MeldaRo.Gui.UserControls.IoContainer.IoHardwareUserControl, Gui")]
    [ConfigurationTag("IoItem")]
    public abstract class ConfigurationItemIo : ConfigurationItemLogicFactory, IConfigurationItemIo, IConfigurationItemIoContainer
    {
        #region Fields

        private string myErrorMessage;
        private bool myHasError;
        private bool myHasStatusPortError;
        private bool myIsDragged;
        private int myModulePosition;
        private int myNumberOfInputs;
        private int myNumberOfOutputs;
        private string myStatusPortErrorMessage;

        #endregion Fields

        #region Constructors

        protected ConfigurationItemIo()
        {
            // The item starts as its own container. CanBeDroppedToModule and
            // IsContainerOtherElement test IoContainer == this to recognise a standalone item.
            HardwarePortProviders = new List<IConfigurationItemIo> { this };
            IoContainer = this;

            // Subscribing to its own event lets OnPropertyChanged react to changes raised by any
            // setter of this item or of derived items.
            PropertyChanged += OnPropertyChanged;

            // Init with no parent registers UsedOnLogicPage's Add and Remove handlers on
            // ConfigurationItemPortProviders, so the per-page list follows that collection.
            // Because the parent is null, no provider is excluded.
            UsedOnLogicPages.Init();
        }

        #endregion Constructors

        #region Properties

        public virtual IConfigurationItemHardware ConfigurationItemHardwareModule { get; set; }

        public string ErrorMessage
        {
            get
            {
                return myErrorMessage;
            }
            protected set
            {
                // The equality guard means assigning the same message again raises no
                // notification. The other guarded setters in this class follow the same rule.
                if (value == myErrorMessage)
                {
                    return;
                }

                myErrorMessage = value;

                OnPropertyChangedNotDirty("ErrorMessage");
            }
        }

        public IList<IConfigurationItemIo> HardwarePortProviders { get; private set; }

        public bool HasError
        {
            get
            {
                return myHasError;
            }
            protected set
            {
                if (value.Equals(myHasError))
                {
                    return;
                }

                myHasError = value;

                OnPropertyChangedNotDirty("HasError");
            }
        }

        public bool HasStatusPortError
        {
            get
            {
                return myHasStatusPortError;
            }
            protected set
            {
                if (value.Equals(myHasStatusPortError))
                {
                    return;
                }

                myHasStatusPortError = value;

                OnPropertyChangedNotDirty("HasStatusPortError");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Standard)]
        [DisplayType(DisplayTypes.ComboBoxReference, 3, "", "", true, null, ResourceName = "ParentElement", VisibleBinding = "IsContainerOtherElement")]
        public virtual IConfigurationItemIoContainer IoContainer { get; set; }

        [UsedImplicitly]
        public bool IsContainerOtherElement
        {
            get
            {
                // This becomes true once IoContainer points to another item. Through
                // VisibleBinding it controls whether the IoContainer combo box is shown.
                return IoContainer != this;
            }
        }

        public bool IsDragged
        {
            get
            {
                return myIsDragged;
            }
            set
            {
                if (value.Equals(myIsDragged))
                {
                    return;
                }
                myIsDragged = value;
                OnPropertyChangedNotDirty("IsDragged");
            }
        }

        public bool IsDualChannel
        {
            get
            {
                // Example: one input and one output give NumberOfIos 2, so the item is dual
                // channel unless it is a motion input. A single input alone is never dual channel.
                return NumberOfIos > 1 && !IsMotionInput;
            }
        }

        public virtual bool IsFastShutOffConnected
        {
            get
            {
                return false;
            }
        }

        public bool IsInput { get { return NumberOfInputs > 0; } }

        public virtual bool IsMotionInput
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsSafePort
        {
            get
            {
                // All four conditions must hold. The null checks come first, so IsSafe is not
                // called on a missing module or pin.
                return ConfigurationItemHardwareModule != null &&
                        IoPin != null &&
                        ConfigurationItemHardwareModule.IsSafe() &&
                        IoPin.IsSafe;
            }
        }

        [SerializationType]
        public int ModulePosition
        {
            get
            {
                return myModulePosition;
            }
            set
            {
                if (value == myModulePosition)
                {
                    return;
                }

                myModulePosition = value;
                // The module position also serves as the tree index, so the item's place in the
                // tree follows its slot on the module.
                TreeIndex = value;

                OnPropertyAndProjectCrcChanged("ModulePosition");
            }
        }

        public int NumberOfInputs
        {
            get
            {
                return myNumberOfInputs;
            }
            protected set
            {
                // This setter has no equality guard, so every assignment notifies. A positive
                // count sets BaseType to Input, while zero leaves BaseType as it was. The
                // notification names NumberOfPorts because that property is derived from this
                // count.
                myNumberOfInputs = value;
                if (myNumberOfInputs > 0)
                {
                    BaseType = BaseType.Input;
                }
                OnPropertyChangedNotDirty("NumberOfPorts");
            }
        }

        public int NumberOfOutputs
        {
            get
            {
                return myNumberOfOutputs;
            }
            protected set
            {
                // If both counts are made positive, whichever setter runs last decides BaseType.
                myNumberOfOutputs = value;
                if (myNumberOfOutputs > 0)
                {
                    BaseType = BaseType.Output;
                }
                OnPropertyChangedNotDirty("NumberOfPorts");
            }
        }

        private int NumberOfIos { get { return NumberOfInputs + NumberOfOutputs; } }

        public int NumberOfPorts
        {
            get
            {
                // Inputs take precedence. Example: 2 inputs and 1 output give 2, and 0 inputs and
                // 3 outputs give 3.
                return myNumberOfInputs != 0 ? myNumberOfInputs : myNumberOfOutputs;
            }
        }

        public virtual int PortPadding
        {
            get
            {
                return 0;
            }
        }

        public IRepositoryItem RepositoryItem
        {
            set
            {
                // This property is write-only. It assigns Factory, whose setter then calls
                // SetRepositoryProperties on the given item with this item.
                Factory = value;
            }
        }

        [UsedImplicitly]
        public string StatusPortErrorMessage
        {
            get
            {
                return myStatusPortErrorMessage;
            }
            protected set
            {
                if (value == myStatusPortErrorMessage)
                {
                    return;
                }

                myStatusPortErrorMessage = value;

                OnPropertyChangedNotDirty("StatusPortErrorMessage");
            }
        }

        public virtual bool UseTestOutput
        {
            get
            {
                // By default there is no test output, and the setter ignores any value. Derived
                // items can override both accessors.
                return false;
            }
            set
            {
            }
        }

        #endregion Properties

        #region Methods

        public virtual bool CanBeDroppedToModule(IConfigurationItemHardware module)
        {
            // A standalone item can be dropped onto any module. An item inside another container
            // can only go to that container's module.
            return IoContainer == this || IoContainer.ConfigurationItemHardwareModule == module;
        }

        protected virtual void OnIoHardwareVersionChanged()
        {
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only modules implementing IHardwareModuleWithIos are notified. For any other module,
            // the reflection lookup is skipped.
            var tester = ConfigurationItemHardwareModule as IHardwareModuleWithIos;
            if (tester != null)
            {
                // The lookup uses the changed property's name. Only the first matching member's
                // first DisplayCategoryAttribute is checked, and its DisplayName is compared with
                // the name of the TestingParameters category.
                var memberInfo = GetType().GetMember(propertyChangedEventArgs.PropertyName);
                if (memberInfo.Length != 0)
                {
                    var propertyAttribute = memberInfo[0].GetCustomAttributes(typeof(DisplayCategoryAttribute), false);
                    if (propertyAttribute.Length != 0)
                    {
                        var displayCategoryAttribute = propertyAttribute[0] as DisplayCategoryAttribute;
                        if (displayCategoryAttribute != null)
                        {
                            if (displayCategoryAttribute.DisplayName == DisplayCategoryAttribute.Categories.TestingParameters.ToString())
                            {
                                tester.OnTestParameterChanged();
                            }
                        }
                    }
                }
            }
        }

        #endregion Methods
    }
}

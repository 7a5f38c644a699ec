/*
 * Builds and shows an editable property grid for whichever configuration item the bound provider
 * exposes as current. When the provider reports a change of CurrentConfigurationItem, the view
 * reflects over the item's runtime type and reads the display attributes on each property. Each
 * attributed property becomes a WPF control bound by path to the item. Controls are grouped into
 * expanders by category and sorted by display index. The finished panel is cached per runtime
 * type, and only its DataContext is swapped when another item of that type is selected; replacing
 * the view's own DataContext drops every cached panel and moves the change subscription to the new
 * provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DORTELIN.XControls;
using NLog;
using NumericBoxControl;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Tools;
using MeldaRo.Gui.Tools.Converters;
using MeldaRo.Gui.UserControls;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools.Safe;
using EnumConverter = MeldaRo.Gui.Tools.Converters.EnumConverter;

namespace MeldaRo.Gui.PropertyViews
{
    /// <summary>
    /// Interaction logic for PropertyView.xaml
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed. Suppression is OK here.")]
    public sealed partial class PropertyView
    {
        #region SubClasses

        /// <summary>
        /// Collects the controls of one category while properties are scanned, so they can be
        /// sorted before they are placed in the visible expander. Attribute holds the DisplayIndex
        /// and DisplayNumber pair that identifies the group and orders it among the other groups.
        /// </summary>
        private sealed class Expander
        {
            #region Constructors

            public Expander(DisplayCategoryAttribute attribute, PropertyExpander expander)
            {
                this.Attribute = attribute;
                this.PropertyExpander = expander;
                this.Contents = new List<Content>();
            }

            #endregion

            #region Properties

            /// <summary>
            /// Filled in scan order; BuildPropertyGrid sorts it by Content.Index before adding the
            /// elements to the expander.
            /// </summary>
            public List<Content> Contents { get; }

            public DisplayCategoryAttribute Attribute { get; }

            public PropertyExpander PropertyExpander { get; }

            #endregion

            #region Subclasses

            /// <summary>
            /// Pairs a built control with the DisplayIndex of its DisplayTypeAttribute, which fixes
            /// its position inside the group.
            /// </summary>
            internal sealed class Content
            {
                #region Constructors

                public Content(int index, UIElement uiElement)
                {
                    this.Index = index;
                    this.UiElement = uiElement;
                }

                #endregion

                #region Properties

                public int Index { get; }

                public UIElement UiElement { get; }

                #endregion
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// The logger for the current class.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter")]
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Fields

        /// <summary>
        /// Cache of finished property panels, keyed by the runtime type of the current item. Every
        /// panel in it is also a child of myGrid, and both are cleared together when the view's
        /// DataContext changes.
        /// </summary>
        private readonly Dictionary<Type, StackPanel> myDictionary = new Dictionary<Type, StackPanel>();

        /// <summary>
        /// Matches any single character that is not a digit, a lowercase letter, a period or a
        /// caret. SetTextBox uses it to reject typed input in ServerName fields, so typing "A" or
        /// "-" is blocked while "srv.01" passes.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter")]
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter")]
        private readonly Regex myUrlRegex = new Regex("[^0-9^a-z^\\.]");

        /// <summary>
        /// Styles are fetched once in the constructor and applied to the generated controls; the
        /// two combo box styles may be null.
        /// </summary>
        private readonly Style myButtonStyle;
        private readonly Style myComboBoxItemStyle;
        private readonly Style myComboBoxStyle;
        private readonly Style myTextBoxStyle;
        /// <summary>
        /// The panel currently shown. It is hidden before another cached panel is made visible, so
        /// only the panel for the current item's type stays visible.
        /// </summary>
        private StackPanel myCurrentPanel;
        /// <summary>
        /// Provider whose PropertyChanged event drives panel selection; it is kept so the handler
        /// can be detached when the DataContext is replaced.
        /// </summary>
        private ICurrentConfigurationItemProvider myDataContext;

        #endregion

        #region Constructors

        /// <summary>
        /// FindResource throws when a key is missing, so TextBoxStyle and SidebarButtonStyle must
        /// exist in the application resources. TryFindResource returns null instead, which leaves
        /// the combo box styles optional.
        /// </summary>
        public PropertyView()
        {
            this.InitializeComponent();
            this.myTextBoxStyle = (Style)Application.Current.FindResource("TextBoxStyle");
            this.myButtonStyle = (Style)Application.Current.FindResource("SidebarButtonStyle");
            this.myComboBoxStyle = (Style)Application.Current.TryFindResource("ComboBoxStyle");
            this.myComboBoxItemStyle = (Style)Application.Current.TryFindResource("ComboBoxItemStyle");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a check box whose caption is the attribute's DisplayUnit, limited to a width of
        /// 20. IsChecked is bound two-way with PropertyChanged, so each click is written to the
        /// item at once.
        /// </summary>
        private static Control SetCheckBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, Func<string, string> createBindingName)
        {
            var checkBox = new XCheckBox
            {
                Content = attribute.DisplayUnit,
                IsEnabled = attribute.Editable,
                MaxWidth = 20,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(5, 0, 0, 0)
            };
            checkBox.SetBinding(
                ToggleButton.IsCheckedProperty,
                new Binding(createBindingName(propertyInfo.Name))
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            return checkBox;
        }

        /// <summary>
        /// Read-only text: a Label hosting a wrapping TextBlock bound to the property. Enum values
        /// pass through EnumConverter before display; values of other types use the binding's
        /// default string conversion.
        /// </summary>
        private static Control SetDisplayText(PropertyInfo propertyInfo, Func<string, string> createBindingName)
        {
            var label = new Label();
            var textBlock = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                IsHyphenationEnabled = true
            };
            var binding = new Binding(createBindingName(propertyInfo.Name))
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            if (propertyInfo.PropertyType.IsEnum)
            {
                binding.Converter = new EnumConverter();
            }

            textBlock.SetBinding(TextBlock.TextProperty, binding);
            label.Content = textBlock;
            return label;
        }

        /// <summary>
        /// Runs on Loaded because the combo box's template TextBlocks exist in the visual tree only
        /// after loading. Each TextBlock found gets character ellipsis trimming, so long entries
        /// are cut instead of widening the box.
        /// </summary>
        private static void XComboboxOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var box = sender as XComboBox;
            if (box != null)
            {
                foreach (var child in VisualTreeTools.GetVisualChildCollection<TextBlock>(box))
                {
                    child.TextTrimming = TextTrimming.CharacterEllipsis;
                }
            }
        }

        /// <summary>
        /// Turns one attributed property into its control and wraps it for display. The caption is
        /// the localized ResourceName, or the localized property name when ResourceName is empty.
        /// DisplayType picks the builder, and every binding path goes through createBindingName.
        /// For example, prefix "Network" and property "Port" give "Network.Port", while an empty
        /// prefix leaves "Port". Shared bindings for enabled state, hit testing, unit text and
        /// visibility are applied afterwards, and an unknown DisplayType throws.
        /// </summary>
        private UIElement AddPropertyControl(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, LocalizationService localizationService, string prefix)
        {
            // Only the enum branch of SetComboBox fills this through its ref argument; it becomes
            // the tooltip binding of the label wrapper.
            Binding toolTipBinding = null;
            string name;
            if (string.IsNullOrEmpty(attribute.ResourceName))
            {
                name = localizationService.GetString(propertyInfo.Name);
            }
            else
            {
                name = localizationService.GetString(attribute.ResourceName);
            }

            Func<string, string> createBindingName = property =>
                string.IsNullOrEmpty(prefix) ? property : string.Format("{0}.{1}", prefix, property);
            Control setControl;
            // Many DisplayTypes values share one builder, and these case lists decide which
            // control each value receives. A new value needs a case here, or the default branch
            // throws.
            switch (attribute.DisplayType)
            {
                case DisplayTypes.CheckBox:
                case DisplayTypes.Checkbox:
                case DisplayTypes.Bool:
                case DisplayTypes.BoolCheckBox:
                case DisplayTypes.Boolean:
                    setControl = SetCheckBox(propertyInfo, attribute, createBindingName);
                    break;
                case DisplayTypes.DisplayText:
                case DisplayTypes.Text:
                case DisplayTypes.String:
                case DisplayTypes.TextBlock:
                case DisplayTypes.TextBoxReadOnly:
                case DisplayTypes.TextReadOnly:
                case DisplayTypes.ReadOnlyString:
                case DisplayTypes.InfoText:
                case DisplayTypes.Label:
                    setControl = SetDisplayText(propertyInfo, createBindingName);
                    break;
                case DisplayTypes.TextBox:
                case DisplayTypes.ServerName:
                    setControl = SetTextBox(propertyInfo, attribute, createBindingName);
                    break;
                case DisplayTypes.IpAddressBox:
                    setControl = new IpAddressBox();
                    // IP address fields bind their text two-way and push every change to the item
                    // immediately.
                    setControl.SetBinding(
                        IpAddressBox.TextProperty,
                        new Binding(createBindingName(propertyInfo.Name))
                        {
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                    break;
                case DisplayTypes.Button:
                case DisplayTypes.Command:
                case DisplayTypes.Hyperlink:
                case DisplayTypes.ButtonWithStringParameter:
                    setControl = SetButton(propertyInfo, attribute, localizationService, createBindingName);
                    break;
                case DisplayTypes.ComboBox:
                case DisplayTypes.Combobox:
                case DisplayTypes.ComboBoxEnum:
                case DisplayTypes.Enum:
                case DisplayTypes.EnumComboBox:
                case DisplayTypes.EnumItem:
                case DisplayTypes.CustomIntComboBox:
                case DisplayTypes.ConfigurationItemList:
                case DisplayTypes.SingleSelect:
                case DisplayTypes.DesignableDropDown:
                    setControl = SetComboBox(propertyInfo, attribute, localizationService, createBindingName, ref toolTipBinding);
                    break;
                case DisplayTypes.NumericalComboBox:
                    setControl = SetNumericalComboBox(propertyInfo, attribute, createBindingName);
                    break;
                case DisplayTypes.DecimalNumericalControl:
                case DisplayTypes.FloatingPointValue:
                    setControl = SetDecimalNumericalBox(propertyInfo, attribute, createBindingName);
                    break;
                case DisplayTypes.NumericalControl:
                case DisplayTypes.Integer:
                case DisplayTypes.Int:
                case DisplayTypes.IntegerUpDown:
                case DisplayTypes.Int16Slider:
                case DisplayTypes.IntSlider:
                case DisplayTypes.Numeric:
                case DisplayTypes.NumericAxis:
                case DisplayTypes.Number:
                case DisplayTypes.NumberBox:
                case DisplayTypes.PositiveInteger:
                case DisplayTypes.Slider:
                case DisplayTypes.SliderSpinner:
                case DisplayTypes.Spinner:
                case DisplayTypes.Time:
                case DisplayTypes.TimeDisplay:
                case DisplayTypes.DurationNumberBox:
                    setControl = SetNumericalBox(propertyInfo, attribute, createBindingName);
                    break;
                case DisplayTypes.ExtendedItemList:
                case DisplayTypes.ListView:
                case DisplayTypes.Link:
                case DisplayTypes.IO:
                case DisplayTypes.ComboboxToList:
                case DisplayTypes.Object:
                    // Collection-like properties get a dedicated control whose DataContext is the
                    // property value itself, so that control binds to the collection's own
                    // members.
                    setControl = new ItemCollectionPropertyControl();
                    setControl.SetBinding(
                        FrameworkElement.DataContextProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    break;
                case DisplayTypes.ItemLink:
                case DisplayTypes.ComboBoxReference:
                case DisplayTypes.GotoTarget:
                case DisplayTypes.TreeViewReference:
                case DisplayTypes.LogicPageItemList:
                    // Reference-style properties follow the same pattern: the property value
                    // becomes the DataContext of an ItemLinkPropertyControl.
                    setControl = new ItemLinkPropertyControl();
                    setControl.SetBinding(
                        FrameworkElement.DataContextProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    break;
                case DisplayTypes.LogMessageBox:
                case DisplayTypes.LogMessage:
                    setControl = new LogMessageBox();
                    // The log message id is bound two-way and updated on every change.
                    var logMessagebinding = new Binding(createBindingName(propertyInfo.Name))
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay
                    };
                    setControl.SetBinding(LogMessageBox.LogMessageIdProperty, logMessagebinding);
                    break;
                case DisplayTypes.DataByteList:
                case DisplayTypes.DisplayCheckbox:
                case DisplayTypes.GatewayDataBitsViewer:
                case DisplayTypes.LargeReadOnlyDynamicList:
                    // DisplayCheckbox is routed here, not to SetCheckBox; the property value is
                    // bound to the control's DataBits.
                    var dataBytesPropertyControl = new DataBytesPropertyControl();
                    dataBytesPropertyControl.SetBinding(
                        DataBytesPropertyControl.DataBitsProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    setControl = dataBytesPropertyControl;
                    break;
                case DisplayTypes.PortNames:
                // The guarded Collection case must stay before the plain Collection case. A
                // Collection property whose type is assignable to IEnumerable of PortBase gets a
                // PortsPropertyControl, and any other Collection falls through to
                // PortZonePropertyControl.
                case DisplayTypes.Collection when typeof(IEnumerable<ProjectConfiguration.LogicConfiguration.Ports.PortBase>).IsAssignableFrom(propertyInfo.PropertyType):
                    var portsPropertyControl = new PortsPropertyControl();
                    portsPropertyControl.SetBinding(
                        FrameworkElement.DataContextProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    setControl = portsPropertyControl;
                    break;
                case DisplayTypes.PortZones:
                case DisplayTypes.Collection:
                    var portZonePropertyControl = new PortZonePropertyControl();
                    portZonePropertyControl.SetBinding(
                        FrameworkElement.DataContextProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    setControl = portZonePropertyControl;
                    break;
                case DisplayTypes.ProcessTags:
                case DisplayTypes.ArrayList:
                    var tagNamesPropertyControl = new TagNamesPropertyControl();
                    tagNamesPropertyControl.SetBinding(
                        FrameworkElement.DataContextProperty,
                        new Binding(createBindingName(propertyInfo.Name)));
                    setControl = tagNamesPropertyControl;
                    break;
                default:
                    throw new MeldaRoException("Trying to display a property with unspecified type: {0}", attribute.DisplayType);
            }

            // EnabledBinding names another path on the same item, so the control's enabled state
            // follows that property. Because it is applied after the builder, the binding replaces
            // the IsEnabled value that the builders set from Editable.
            if (!string.IsNullOrEmpty(attribute.EnabledBinding))
            {
                setControl.SetBinding(
                    UIElement.IsEnabledProperty,
                    new Binding(createBindingName(attribute.EnabledBinding))
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }

            //// Only disable Hit Test if the view is not editable to keep editable controls (checkboxes) functional
            if (!attribute.HitTest)
            {
                // When HitTest is false, hit testing follows HitTestBinding if one is given.
                // Otherwise it follows the IsEditable flag of the current dock view in the global
                // GuiData settings, so the control ignores the mouse while that view is not
                // editable.
                if (!string.IsNullOrEmpty(attribute.HitTestBinding))
                {
                    setControl.SetBinding(
                        UIElement.IsHitTestVisibleProperty,
                        new Binding(createBindingName(attribute.HitTestBinding))
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                }
                else
                {
                    setControl.SetBinding(UIElement.IsHitTestVisibleProperty, new Binding("Settings.Dock.CurrentView.IsEditable")
                    {
                        Source = GuiData.Instance,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
            }

            // The listed list-style types are returned bare, with no caption. Collection is in the
            // list, so both of its controls are returned bare. Every other type is wrapped in a
            // LabeledItemPropertyControl that carries the caption, the unit and the tooltip
            // binding.
            Control returnvalue;

            // special cases: no label
            if (attribute.DisplayType == DisplayTypes.DataByteList ||
                attribute.DisplayType == DisplayTypes.PortNames ||
                attribute.DisplayType == DisplayTypes.PortZones ||
                attribute.DisplayType == DisplayTypes.ProcessTags ||
                attribute.DisplayType == DisplayTypes.DisplayCheckbox ||
                attribute.DisplayType == DisplayTypes.GatewayDataBitsViewer ||
                attribute.DisplayType == DisplayTypes.LargeReadOnlyDynamicList ||
                attribute.DisplayType == DisplayTypes.Collection ||
                attribute.DisplayType == DisplayTypes.ArrayList)
            {
                returnvalue = setControl;
            }
            else
            {
                // PropertyControlConfig carries the caption, the inner control and the static
                // DisplayUnit. When DisplayUnitBinding is set, it is passed as a one-way binding
                // so the unit text can follow the item.
                var control = new PropertyControlConfig(name, setControl, attribute.DisplayUnit);
                Binding binding = null;
                if (!string.IsNullOrEmpty(attribute.DisplayUnitBinding))
                {
                    binding = new Binding(createBindingName(attribute.DisplayUnitBinding))
                    {
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                }

                returnvalue = new LabeledItemPropertyControl(control, toolTipBinding, binding);
            }

            // VisibleBinding drives ShowItemProperty on the outer element, so the caption and the
            // control show or hide together.
            if (!string.IsNullOrEmpty(attribute.VisibleBinding))
            {
                returnvalue.SetBinding(BasePropertyControl.ShowItemProperty, new Binding(createBindingName(attribute.VisibleBinding))
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            }

            Logger.Debug("Adding a content control for value'{0}' of Type '{1}'", propertyInfo.Name, propertyInfo.PropertyType);
            // The automation id is the bare property name, without the prefix. Any exception while
            // setting it is swallowed, and the control is still returned.
            try
            {
                returnvalue.SetValue(AutomationProperties.AutomationIdProperty, propertyInfo.Name);
            }
            catch
            {
            }

            // ToolTipProvider is a key looked up in the Tooltips resources. This static tooltip is
            // set on the outer element, independently of the tooltip binding passed to the label
            // wrapper.
            if (attribute.ToolTipProvider != null)
            {
                returnvalue.ToolTip = Tooltips.ResourceManager.GetString(attribute.ToolTipProvider);
            }

            return returnvalue;
        }

        /// <summary>
        /// Walks the properties and fills expanderList with groups and their controls. Every custom
        /// attribute of a property is examined in turn. A category attribute finds or creates the
        /// group keyed by DisplayIndex and DisplayNumber. A DisplayTypeAttribute builds the
        /// control. A DisplayContentAttribute recurses into the property type's own properties,
        /// using the property name as binding prefix. During that recursion contentAttribute
        /// replaces the category for every attribute seen, so all nested controls land in the
        /// content's group.
        /// </summary>
        private void BuildExpanderList(IEnumerable<PropertyInfo> propertyInfos, LocalizationService localizationService, List<Expander> expanderList, string prefix, DisplayContentAttribute contentAttribute = null)
        {
            foreach (var propertyInfo in propertyInfos)
            {
                // Only properties that carry at least one attribute enter the inner loop; a
                // property without attributes yields nothing, even inside a content recursion.
                var attributes = propertyInfo.GetCustomAttributes(true);
                Expander foundExpander = null;
                // Reset for each property. If several DisplayTypeAttributes are present, each one
                // builds a control and the last one is kept.
                Expander.Content content = null;
                foreach (var attribute in attributes)
                {
                    var displayCategoryAttribute = attribute as DisplayCategoryAttribute;
                    if (contentAttribute != null)
                    {
                        displayCategoryAttribute = contentAttribute;
                    }

                    if (displayCategoryAttribute != null)
                    {
                        foundExpander = expanderList.Find(
                            exp =>
                            displayCategoryAttribute.DisplayIndex == exp.Attribute.DisplayIndex
                            && displayCategoryAttribute.DisplayNumber == exp.Attribute.DisplayNumber);
                        if (foundExpander == null)
                        {
                            var server = localizationService.GetString(displayCategoryAttribute.DisplayName);
                            // Numbered headers are format strings. A localized header "Port {0}"
                            // with DisplayNumber 3 becomes "Port 3", while DisplayNumber 0 leaves
                            // the text unformatted.
                            if (displayCategoryAttribute.DisplayNumber != 0)
                            {
                                server = string.Format(server, displayCategoryAttribute.DisplayNumber);
                            }

                            var expander = new PropertyExpander {Header = server, IsExpanded = true};
                            foundExpander = new Expander(displayCategoryAttribute, expander);
                            expanderList.Add(foundExpander);
                        }

                        // Only a content category can carry a VisibleBinding. It shows or hides
                        // the whole expander, and its path is prefixed the same way as the
                        // property bindings.
                        var attribDisplayCategory = displayCategoryAttribute as DisplayContentAttribute;
                        if (!string.IsNullOrEmpty(attribDisplayCategory?.VisibleBinding))
                        {
                            foundExpander.PropertyExpander.SetBinding(
                                BasePropertyControl.ShowItemProperty,
                                new Binding(string.IsNullOrEmpty(prefix)
                                                ? attribDisplayCategory.VisibleBinding
                                                : string.Format("{0}.{1}", prefix, attribDisplayCategory.VisibleBinding))
                                {
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                        }
                    }

                    var displayTypeAttribute = attribute as DisplayTypeAttribute;
                    if (displayTypeAttribute != null)
                    {
                        content = new Expander.Content(displayTypeAttribute.DisplayIndex, this.AddPropertyControl(propertyInfo, displayTypeAttribute, localizationService, prefix));
                    }

                    var displayContentAttribute = attribute as DisplayContentAttribute;
                    if (displayContentAttribute != null)
                    {
                        // GetProperties returns the public instance and static properties of the
                        // nested type. Their paths become "PropertyName.SubProperty", relative to
                        // the item.
                        var subProperties = propertyInfo.PropertyType.GetProperties();
                        this.BuildExpanderList(subProperties, localizationService, expanderList, propertyInfo.Name, displayContentAttribute);
                    }
                }

                if (content != null)
                {
                    // A control is placed only when a group was found for this property; without a
                    // category attribute the control is discarded.
                    foundExpander?.Contents.Add(content);
                }
            }
        }
        
        /// <summary>
        /// Builds one panel. The groups are collected, ordered by their DisplayIndex, and each
        /// group's controls are ordered by their own index; then each expander is added with its
        /// children. For example, groups with indexes 2, 0 and 1 appear in the order 0, 1, 2.
        /// </summary>
        private StackPanel BuildPropertyGrid(IEnumerable<PropertyInfo> propertyInfos, LocalizationService localizationService)
        {
            var grid = new StackPanel();

            var expanderList = new List<Expander> ();
            this.BuildExpanderList(propertyInfos, localizationService, expanderList, string.Empty);
            
            expanderList.Sort((a, b) => a.Attribute.DisplayIndex.CompareTo(b.Attribute.DisplayIndex));

            foreach (var expander in expanderList)
            {
                grid.Children.Add(expander.PropertyExpander);

                expander.Contents.Sort((a, b) => a.Index.CompareTo(b.Index));
                foreach (var content in expander.Contents)
                {
                    expander.PropertyExpander.AddChildren(content.UiElement);
                }
            }

            return grid;
        }

        /// <summary>
        /// Opens the modal documentation dialog for the current item. It reads the provider from
        /// the DataContext at click time and does nothing unless the current item is a
        /// ConfigurationItemBase.
        /// </summary>
        private void DocumentationButtonClicked(object sender, RoutedEventArgs e)
        {
            var confItem = (this.DataContext as ICurrentConfigurationItemProvider)?.CurrentConfigurationItem as ConfigurationItemBase;

            if (confItem != null)
            {
                var x = new UserDocumentationDialog {DataContext = confItem};
                x.ShowDialog();
            }
        }

        /// <summary>
        /// Acts only on CurrentConfigurationItem changes. The old panel is hidden first, and a null
        /// item is logged and leaves nothing visible. The first item of a runtime type has its
        /// panel built from the type's public properties, using the localization service named
        /// after the type's assembly; the panel is then cached and added to myGrid. Later items of
        /// that type reuse the panel with only its DataContext changed, so the bindings re-evaluate
        /// against the new item. Elapsed times are logged in milliseconds.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentConfigurationItem")
            {
                var x = DateTime.Now;

                ITreeViewItem type = this.myDataContext.CurrentConfigurationItem;
                if (this.myCurrentPanel != null)
                {
                    this.myCurrentPanel.Visibility = Visibility.Collapsed;
                }

                if (type == null)
                {
                    Logger.Error("Invalid binding Current configuration item is null!");
                    return;
                }

                Logger.Info("New context: {0}:{1}", type.Header, type.Name);
                if (this.myDictionary.ContainsKey(type.GetType()) == false)
                {
                    var y = DateTime.Now;
                    var properties = type.GetType().GetProperties();
                    var service = LocalizationManager.GetService(type.GetType().Assembly.GetName().Name);
                    this.myDictionary[type.GetType()] = this.BuildPropertyGrid(properties, service);
                    this.myGrid.Children.Add(this.myDictionary[type.GetType()]);
                    Logger.Info("Building Property Grid last: {0}", (DateTime.Now - y).TotalMilliseconds);
                }

                this.myCurrentPanel = this.myDictionary[type.GetType()];
                // DataContext is assigned before the panel becomes visible, so the panel is shown
                // with bindings to the new item.
                this.myCurrentPanel.DataContext = type;
                this.myCurrentPanel.Visibility = Visibility.Visible;
                Logger.Info("Updating Property Grid last: {0}", (DateTime.Now - x).TotalMilliseconds);
            }
        }

        /// <summary>
        /// Detaches from the previous provider and discards every cached panel, which was bound to
        /// the old context. It then subscribes to the new DataContext if that implements the
        /// provider interface. No panel is built here; the first CurrentConfigurationItem change
        /// does that.
        /// </summary>
        private void PropertyView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.myDataContext != null)
            {
                this.myGrid.Children.Clear();
                this.myDictionary.Clear();
                this.myDataContext.PropertyChanged -= this.OnPropertyChanged;
            }

            this.myDataContext = this.DataContext as ICurrentConfigurationItemProvider;
            if (this.myDataContext != null)
            {
                this.myDataContext.PropertyChanged += this.OnPropertyChanged;
            }
        }
        /// <summary>
        /// Builds a command button. The caption is the localized CommandName, or the localized
        /// property name when CommandName is empty. Command binds one-way to CommandPath, falling
        /// back to the property itself. A CommandParameterBinding takes precedence; a fixed
        /// CommandParameter is assigned only when no binding is named and the value is not null.
        /// </summary>
        private Control SetButton(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, LocalizationService localizationService, Func<string, string> createBindingName)
        {
            string name;
            if (string.IsNullOrEmpty(attribute.CommandName))
            {
                name = localizationService.GetString(propertyInfo.Name);
            }
            else
            {
                name = localizationService.GetString(attribute.CommandName);
            }

            var button = new XButton { Content = name, Style = this.myButtonStyle, Margin = new Thickness(0, 5, 0, 5) };
            var property = string.IsNullOrEmpty(attribute.CommandPath) ? propertyInfo.Name : attribute.CommandPath;
            var convertBinding = new Binding(createBindingName(property)) { Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            button.SetBinding(ButtonBase.CommandProperty, convertBinding);
            if (!string.IsNullOrEmpty(attribute.CommandParameterBinding))
            {
                button.SetBinding(
                    ButtonBase.CommandParameterProperty,
                    new Binding(createBindingName(attribute.CommandParameterBinding))
                        {
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
            }
            else
            {
                if (attribute.CommandParameter != null)
                {
                    button.CommandParameter = attribute.CommandParameter;
                }
 
            }
            return button;
        }

        /// <summary>
        /// Builds a drop-down for an enum property, or for a property paired with a string list.
        /// For an enum, the items are the localized names in Enum.GetNames order, which follows the
        /// underlying values, and SelectedIndex is bound through EnumConverter. For a list, the
        /// items come from StringListBinding and the property itself holds the selected index. Any
        /// other property throws. Both branches add ellipsis trimming on load.
        /// </summary>
        private Control SetComboBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, LocalizationService localizationService, Func<string, string> createBindingName, ref Binding toolTipBinding)
        {
            Control setControl;
            if (propertyInfo.PropertyType.IsEnum)
            {
                var list = Enum.GetNames(propertyInfo.PropertyType).Select(localizationService.GetString).ToList();
                setControl = new XComboBox
                                 {
                                     ItemsSource = list,
                                     IsEnabled = attribute.Editable,
                                     Style = this.myComboBoxStyle,
                                     ItemContainerStyle = this.myComboBoxItemStyle
                                 };
                var binding = new Binding(createBindingName(propertyInfo.Name))
                                  {
                                      Converter = new EnumConverter(),
                                      Mode = BindingMode.TwoWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                  };
                setControl.SetBinding(Selector.SelectedIndexProperty, binding);
                // Tooltip.
                setControl.SetBinding(FrameworkElement.ToolTipProperty, new Binding(createBindingName(propertyInfo.Name)) { Converter = new EnumConverter() });
                // The same converted binding is handed back through the ref parameter, so the
                // label wrapper can show the enum text as its tooltip too.
                toolTipBinding = new Binding(createBindingName(propertyInfo.Name)) { Converter = new EnumConverter() };
            }
            else if (!string.IsNullOrEmpty(attribute.StringListBinding))
            {
                setControl = new XComboBox
                                 {
                                     IsEnabled = attribute.Editable,
                                     Style = this.myComboBoxStyle,
                                     ItemContainerStyle = this.myComboBoxItemStyle
                                 };
                setControl.SetBinding(
                    ItemsControl.ItemsSourceProperty,
                    new Binding(createBindingName(attribute.StringListBinding))
                        {
                            Mode = BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                // Here the property holds the position in the bound string list, so its values
                // must stay within the list's range to select an entry.
                setControl.SetBinding(
                    Selector.SelectedIndexProperty,
                    new Binding(createBindingName(propertyInfo.Name))
                        {
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });

                // Tooltip.
                setControl.SetBinding(
                    FrameworkElement.ToolTipProperty,
                    new Binding(createBindingName(Selector.SelectedValueProperty.Name))
                        {
                            RelativeSource = RelativeSource.Self
                        });
            }
            else
            {
                throw new MeldaRoException("Trying to initialize combobox from a value that is neither an enum nor has a binding to a list of Strings and a SelectedItem. This is currently not supported. Type is {0}", propertyInfo.PropertyType);
            }

            setControl.Loaded += XComboboxOnLoaded;

            return setControl;
        }

        /// <summary>
        /// Floating-point variant of SetNumericalBox: the attribute limits and step are converted
        /// to double, and one decimal place is shown. When MaxValueBinding, MinValueBinding or
        /// TicksBinding is set, it replaces the matching static value with a live one from the
        /// item.
        /// </summary>
        private Control SetDecimalNumericalBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, Func<string, string> createBindingName)
        {
            var min = Convert.ToDouble(attribute.MinValue);
            var max = Convert.ToDouble(attribute.MaxValue);
            var ticks = Convert.ToDouble(attribute.Ticks);

            var setControl = new DecimalNumericBoxControl
                               {
                                   Minimum = min,
                                   Maximum = max,
                                   StepSize = ticks,
                                   CanBeInvalidated = attribute.CanBeDeactivated,
                                   DecimalPlaces = 1
                               };
            // After every layout pass while the flyout is open, checks whether the control is
            // still inside myScrollViewer's visible area. The control's bounds are mapped into the
            // viewer's coordinates, and toshow is true when the top-left or the bottom-right
            // corner lies inside. Example: in a viewer 300 by 400, a control of height 24 scrolled
            // to y -30 has both corners above the top, so toshow is false; at y -10 the
            // bottom-right corner sits at y 14, so toshow is true.
            setControl.LayoutUpdated += (sender, args) =>
                {
                    if (!setControl.IsVisible || !setControl.PartFlyout.IsOpen)
                    {
                        return;
                    }
                    var enumBoxBounds =
                        setControl.TransformToAncestor(myScrollViewer)
                            .TransformBounds(new Rect(0, 0, setControl.ActualWidth, setControl.ActualHeight));
                    var scrollViewerBounds = new Rect(0, 0, myScrollViewer.ActualWidth, myScrollViewer.ActualHeight);
                    bool toshow = scrollViewerBounds.Contains(enumBoxBounds.TopLeft) ||
                                  scrollViewerBounds.Contains(enumBoxBounds.BottomRight);

                    setControl.PartFlyout.Hide(toshow);
                };
            // LostFocus writes the value back only when the box loses focus, so partial input
            // typed into the box does not reach the item.
            setControl.SetBinding(
                NumericBoxControl.DecimalNumericBoxControl.ValueProperty,
                new Binding(createBindingName(propertyInfo.Name))
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
                });
            if (!string.IsNullOrEmpty(attribute.MaxValueBinding))
            {
                setControl.SetBinding(
                    NumericBoxControl.DecimalNumericBoxControl.MaximumProperty,
                    new Binding(createBindingName(attribute.MaxValueBinding))
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }

            if (!string.IsNullOrEmpty(attribute.MinValueBinding))
            {
                setControl.SetBinding(
                        NumericBoxControl.DecimalNumericBoxControl.MinimumProperty,
                    new Binding(createBindingName(attribute.MinValueBinding))
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }

            if (!string.IsNullOrEmpty(attribute.TicksBinding))
            {
                setControl.SetBinding(
                        NumericBoxControl.DecimalNumericBoxControl.StepSizeProperty,
                    new Binding(createBindingName(attribute.TicksBinding))
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }

            return setControl;
        }

        /// <summary>
        /// Integer variant: the limits and step are converted with Convert.ToInt32. It has the same
        /// LostFocus write-back, flyout tracking and optional live limit bindings as the decimal
        /// box.
        /// </summary>
        private Control SetNumericalBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, Func<string, string> createBindingName)
        {
            var min = Convert.ToInt32(attribute.MinValue);
            var max = Convert.ToInt32(attribute.MaxValue);
            var ticks = Convert.ToInt32(attribute.Ticks);

            var setControl = new NumericBoxControl.NumericBoxControl
                               {
                                   Minimum = min,
                                   Maximum = max,
                                   StepSize = ticks,
                                   CanBeInvalidated = attribute.CanBeDeactivated
                               };

            setControl.LayoutUpdated += (sender, args) =>
                {
                    if (!setControl.IsVisible || !setControl.PartFlyout.IsOpen)
                    {
                        return;
                    }
                    var enumBoxBounds =
                        setControl.TransformToAncestor(myScrollViewer)
                            .TransformBounds(new Rect(0, 0, setControl.ActualWidth, setControl.ActualHeight));
                    var scrollViewerBounds = new Rect(0, 0, myScrollViewer.ActualWidth, myScrollViewer.ActualHeight);
                    bool toshow = scrollViewerBounds.Contains(enumBoxBounds.TopLeft) ||
                                  scrollViewerBounds.Contains(enumBoxBounds.BottomRight);

                    setControl.PartFlyout.Hide(toshow);
                };
            setControl.SetBinding(
                NumericBoxControl.NumericBoxControl.ValueProperty,
                new Binding(createBindingName(propertyInfo.Name))
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
                });

            if (!string.IsNullOrEmpty(attribute.MaxValueBinding))
            {
                setControl.SetBinding(
                    NumericBoxControl.NumericBoxControl.MaximumProperty,
                    new Binding(createBindingName(attribute.MaxValueBinding))
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
            }

            if (!string.IsNullOrEmpty(attribute.MinValueBinding))
            {
                setControl.SetBinding(
                        NumericBoxControl.NumericBoxControl.MinimumProperty,
                    new Binding(createBindingName(attribute.MinValueBinding))
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
            }

            if (!string.IsNullOrEmpty(attribute.TicksBinding))
            {
                setControl.SetBinding(
                        NumericBoxControl.NumericBoxControl.StepSizeProperty,
                    new Binding(createBindingName(attribute.TicksBinding))
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
            }

            return setControl;
        }

        /// <summary>
        /// Offers every integer from MinValue to MaxValue inclusive as an item; MinValue 1 and
        /// MaxValue 4 give 1, 2, 3, 4. SelectedItem is bound two-way, so the property value must
        /// equal one of these items to appear selected. Only properties whose type name is Int32
        /// are accepted; anything else throws.
        /// </summary>
        private Control SetNumericalComboBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, Func<string, string> createBindingName)
        {
            Control setControl;
            if (propertyInfo.PropertyType.Name == "Int32")
            {
                var list = new List<int>();
                for (int i = (int)attribute.MinValue; i <= (int)attribute.MaxValue; i++)
                {
                    list.Add(i);
                }

                setControl = new XComboBox
                                 {
                                     ItemsSource = list,
                                     IsEnabled = attribute.Editable,
                                     Style = this.myComboBoxStyle,
                                     ItemContainerStyle = this.myComboBoxItemStyle
                                 };
                var binding = new Binding(createBindingName(propertyInfo.Name))
                                  {
                                      Mode = BindingMode.TwoWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                  };
                setControl.SetBinding(Selector.SelectedItemProperty, binding);
            }
            else
            {
                throw new MeldaRoException("Invalid type for Binding");
            }

            return setControl;
        }

        /// <summary>
        /// Editable text box in which MaxValue doubles as the maximum character count; the text is
        /// written to the item on every change. ServerName fields also get a keystroke filter.
        /// </summary>
        private Control SetTextBox(PropertyInfo propertyInfo, DisplayTypeAttribute attribute, Func<string, string> createBindingName)
        {
            var setControl = new XTextBox
                               {
                                   IsEnabled = attribute.Editable,
                                   Style = this.myTextBoxStyle,
                                   MaxLength = (int)attribute.MaxValue
                               };
            setControl.SetBinding(
                TextBox.TextProperty,
                new Binding(createBindingName(propertyInfo.Name))
                    {
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

            if (attribute.DisplayType == DisplayTypes.ServerName)
            {
                // Marking the event handled cancels the typed text, so a character matched by
                // myUrlRegex never enters the box.
                setControl.PreviewTextInput += (sender, args) =>
                    {
                        if (this.myUrlRegex.IsMatch(args.Text))
                        {
                            args.Handled = true;
                        }
                    };
            }

            return setControl;
        }
        #endregion
    }
}

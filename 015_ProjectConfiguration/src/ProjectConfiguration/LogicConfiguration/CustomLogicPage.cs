/*
 * Models a blueprint logic page with eight numbered input port groups and eight output port
 * groups, a compiler bound to its station, and a CRC string that is compared with a linked custom
 * function block's CRC to report unsaved changes. Reading GuiConfiguration puts the port groups
 * ahead of the base XML. Writing it feeds the groups back by position, stores each function block
 * element in the station by Id, and then applies the base configuration. GetTemplateConfiguration
 * builds on that XML by swapping ids for registry references and appending target function blocks
 * and output mappings. SaveAsNewCustomFunctionBlock wraps the page in a new factory and adds it to
 * a library.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public class CustomLogicPage : LogicPage
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly CompilerViewModel myCompiler;
        /// <summary>
        /// Holds hex text that HasUnsavedChanged compares with the function block's Crc; it starts
        /// empty rather than null.
        /// </summary>
        private string myCrc = string.Empty;
        private CustomFunctionBlockFactory myCustomFunctionBlock;

        #endregion

        #region ConstructorDestructor

        public CustomLogicPage()
        {
            ElementType = "Blueprint";
            GroupInputs = new ObservableSortedList<ConfigurationItemInputGroup>();
            GroupOutputs = new ObservableSortedList<ConfigurationItemOutputGroup>();

            // Group indexes run from 1 to 8, so the element types become PortInput1 to PortInput8
            // and PortOutput1 to PortOutput8.
            for (var i = 1; i <= 8; i++)
            {
                GroupInputs.Add(new ConfigurationItemInputGroup {Index = i, TreeIcon = "LogicMarkerInColored", ElementType = $"PortInput{i}"});
                GroupOutputs.Add(new ConfigurationItemOutputGroup {Index = i, TreeIcon = "LogicMarkerOutColored", ElementType = $"PortOutput{i}"});
            }

            // Both group lists are registered with one visitor, so their visibility follows the
            // logic filter taken from the locator.
            var ioPinVisitor = new IsVisibleVisitor(Locator.GetService<FilterLocator>().LogicFilter);
            ioPinVisitor.AddCollection(GroupInputs);
            ioPinVisitor.AddCollection(GroupOutputs);

            // The compiler is bound to Station and to this page during construction, so Compiler
            // can be used before any configuration is loaded.
            myCompiler = new CompilerViewModel(Station);
            myCompiler.AddLogicPage(this);
        }

        #endregion

        #region Properties

        public override CompilerViewModel Compiler => myCompiler;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Common, 0)]
        [DisplayType(DisplayTypes.TextBlock, 2)]
        [SerializationType]
        public string Crc
        {
            get => myCrc;
            set
            {
                // Assigning the current text again returns early and raises no notification; a
                // change is reported through OnPropertyChangedNotDirty rather than
                // OnPropertyChanged.
                if (value.Equals(myCrc))
                {
                    return;
                }

                myCrc = value;
                OnPropertyChangedNotDirty(nameof(Crc));
            }
        }

        public uint CrcValue
        {
            // This is write only: the number is formatted as eight lowercase hex digits after 0x,
            // so 3054 becomes "0x00000bee".
            set { Crc = string.Format("0x{0:x08}", value); }
        }

        [SerializationType]
        public CustomFunctionBlockFactory CustomFunctionBlock
        {
            get => myCustomFunctionBlock;
            set
            {
                if (Equals(value, myCustomFunctionBlock))
                {
                    return;
                }
                myCustomFunctionBlock = value;

                OnPropertyChanged(nameof(CustomFunctionBlock));
                // HasUnsavedChanged depends on the block's Crc, so it is notified whenever the
                // block is replaced.
                OnPropertyChanged(nameof(HasUnsavedChanged));
            }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                var xElement = base.GuiConfiguration;

                // Outputs is added with AddFirst and then Inputs is added with AddFirst, so the
                // final order is Inputs, Outputs, then the base content. The Index attribute is
                // the zero-based list position, so the group with Index 1 is written as 0.
                var xOutputs = new XElement("Outputs");
                foreach (var groupOutput in GroupOutputs)
                {
                    var xItem = groupOutput.GuiConfiguration;
                    xItem.Add(new XAttribute("Index", GroupOutputs.IndexOf(groupOutput)));
                    xOutputs.Add(xItem);
                }
                xElement.AddFirst(xOutputs);

                var xInputs = new XElement("Inputs");
                foreach (var groupInput in GroupInputs)
                {
                    var xItem = groupInput.GuiConfiguration;
                    xItem.Add(new XAttribute("Index", GroupInputs.IndexOf(groupInput)));
                    xInputs.Add(xItem);
                }
                xElement.AddFirst(xInputs);

                return xElement;
            }
            set
            {
                if (value != null)
                {
                    var xInputs = value.Element("Inputs");
                    if (xInputs != null)
                    {
                        // Zip pairs XML elements with groups by position and stops at the shorter
                        // sequence, so extra elements or extra groups are left untouched. This
                        // relies on the getter having written the groups in list order.
                        foreach (var item in xInputs.Elements().Zip(GroupInputs, (e, i) => new { XElement = e, Input = i }))
                        {
                            item.Input.GuiConfiguration = item.XElement;
                        }
                    }

                    var xOutputs = value.Element("Outputs");
                    if (xOutputs != null)
                    {
                        foreach (var output in xOutputs.Elements().Zip(GroupOutputs, (e, o) => new { XElement = e, Output = o }))
                        {
                            output.Output.GuiConfiguration = output.XElement;
                        }
                    }

                    // Function block elements are looked for at any depth, and each must carry an
                    // integer Id attribute. A later element with the same Id overwrites an earlier
                    // one in Station.TargetXElements.
                    foreach (var fb in value.Descendants("FunctionBlocks").Elements())
                    {
                        Station.TargetXElements[Convert.ToInt32(fb.Attribute("Id").Value)] = fb;
                    }

                    // Errors from applying the base configuration or from linking the block are
                    // logged and swallowed, so the port group and target element updates made
                    // above remain in place.
                    try
                    {
                        base.GuiConfiguration = value;
                        if (IsBlueprint)
                        {
                            // The block gets a back reference to this page only after the base
                            // configuration has been applied.
                            CustomFunctionBlock.CustomLogicPage = this;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// While no block is linked, null is compared with a non-null Crc, so the result is true.
        /// </summary>
        public bool HasUnsavedChanged => CustomFunctionBlock?.Crc != Crc;

        /// <summary>
        /// Each call wraps the groups in a new list, so adding to or removing from the result does
        /// not change GroupInputs.
        /// </summary>
        public override IList<ITreeViewItem> Inputs => new ObservableSortedList<ITreeViewItem>(GroupInputs);

        public override bool IsBlueprint => true;

        public override bool IsGroup => true;

        public override IList<ITreeViewItem> Outputs => new ObservableSortedList<ITreeViewItem>(GroupOutputs);

        protected ObservableSortedList<ConfigurationItemInputGroup> GroupInputs { get; }

        protected ObservableSortedList<ConfigurationItemOutputGroup> GroupOutputs { get; }

        #endregion

        #region Methods

        /// <summary>
        /// With IsBlueprint returning true as it does here, this only logs a warning and never
        /// calls the base implementation.
        /// </summary>
        public override void AddLogicPage()
        {
            if (IsBlueprint)
            {
                Logger.Warn("Blueprint will be removed because there is no suitable CFB");
                return;
            }
            base.AddLogicPage();
        }

        public XElement GetTemplateConfiguration()
        {
            // The References flag stays on while GuiConfiguration and the compiler's target data
            // are read, and it is switched off only after the target lists have been appended.
            PropertyGetter.References = true;
            var element = GuiConfiguration;

            ReplaceIdsWithReferences(element);

            // Strips the FunctionBlock and ElementType properties and the root Index, so the
            // template does not carry these values.
            var xProperties = element.Element("Properties");
            xProperties?.Attribute("FunctionBlock")?.Remove();
            xProperties?.Attribute("ElementType")?.Remove();
            element.Attribute("Index")?.Remove();
            var target = new XElement("Target");
            // Function blocks are taken in the compiler's order; each list is written with its own
            // sequence numbers and Count.
            target.Add(AddTargetDataList("FunctionBlocks", Compiler.OrderedFunctionBlocks));
            target.Add(AddTargetDataList("OutputMappings", Compiler.OutputMappings));
            element.Add(target);

            PropertyGetter.References = false;
            return element;
        }

        public void SaveAsNewCustomFunctionBlock(ILanguageTagNames functionBlockName, string functionBlockIcon, 
            IItemFactoryLibrary library)
        {
            var factory = new CustomFunctionBlockFactory(this)
            {
                TreeIcon = functionBlockIcon
            };

            // Tag names are copied pairwise from functionBlockName into the factory's TagNames;
            // any entries beyond the shorter sequence are ignored.
            foreach (var item in functionBlockName.Zip(factory.TagNames, (param, factory1) => new { Param = param, Factory = factory1 }))
            {
                item.Factory.TagName = item.Param.TagName;
            }
            // The name is run through the library's GetUniqueName so it does not clash with names
            // of existing factories.
            factory.TagName = library.Factories.GetUniqueName(factory.Name);

            factory.Library = library;

            // Library is assigned before AddFactory is called.
            factory.AddFactory();
        }

        /// <summary>
        /// replace FunctionBlock Ids in <see cref="CustomLogicPage"/> Properties by Integer Reference as the Ids of the template will not be unique
        /// </summary>
        private static void ReplaceIdsWithReferences(XElement element)
        {
            // Works recursively: an element named Id has its value replaced, an Id attribute is
            // replaced, and any CustomFunctionBlock attribute is removed before the children are
            // visited. Each Id must parse as an integer.
            if (element.Name == "Id")
            {
                element.Value = IdRegistry.GetReferenceFromId(int.Parse(element.Value)).ToString(CultureInfo.InvariantCulture);
            }

            var xAttribute = element.Attribute("Id");
            if (xAttribute != null)
            {
                xAttribute.Value = IdRegistry.GetReferenceFromId(int.Parse(xAttribute.Value)).ToString(CultureInfo.InvariantCulture);
            }

            element.Attribute("CustomFunctionBlock")?.Remove();

            foreach (var child in element.Elements())
            {
                ReplaceIdsWithReferences(child);
            }
        }

        private XElement AddTargetDataList(string nodeName, IEnumerable<IConfigurationItemTarget> children)
        {
            var element = new XElement(nodeName);
            var i = 0;
            // An element without a SequenceNumber gets its zero-based position, so the third one
            // gets 2; an existing value is kept. Count equals the number of items, so an empty
            // input gives Count 0.
            foreach (var targetXElement in children.Select(targetItem => targetItem.TargetConfiguration))
            {
                if (targetXElement.Attribute("SequenceNumber") == null)
                {
                    targetXElement.Add(new XAttribute("SequenceNumber", i));
                }
                var targetId = targetXElement.Attribute("Id");
                if (targetId != null)
                {
                    targetId.Value = IdRegistry.GetReferenceFromId(int.Parse(targetId.Value)).ToString(CultureInfo.InvariantCulture);
                }
                element.Add(targetXElement);
                i++;
            }

            element.Add(new XAttribute("Count", i));
            return element;
        }

        #endregion
    }
}

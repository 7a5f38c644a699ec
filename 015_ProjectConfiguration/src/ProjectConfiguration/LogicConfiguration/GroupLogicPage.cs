/*
 * Turns a selection of logic items into a group page and back again. A CustomFunctionBlock stands
 * for the group on its outer page. The list constructor moves the selected items and notes from
 * that outer page onto this page and rebuilds the connections inside. It then adds group input and
 * output items wherever a connection crosses the selection edge and wires the function block's
 * ports on the outer page to match. CanCreateGroupLogicPage is a static check of port counts and
 * evaluation order that throws MeldaRoError when grouping is not allowed. Disperse reverses the
 * move inside one undo collection, wiring the outer ports straight to the inner ones again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// A group logic is inputs, outputs and within an extra function block <c>CustomFunctionBlock</c> containing the internal logic. 
    /// </summary>
    public class GroupLogicPage : CustomLogicPage, IChangeableTreeViewItem
    {
        /// <summary>
        /// A page built this way has no function block yet, so its tree icon stays changeable until
        /// a function block exists.
        /// </summary>
        public GroupLogicPage()
        {
            ElementType = "Group";
            IsTreeIconChangeable = true;
        }

        /// <summary>
        /// Backing field for FunctionBlock; the setter also wires this page to the block's ports
        /// and property changes.
        /// </summary>
        private CustomFunctionBlock myFunctionBlock;

        /// <summary>
        /// Overrides <see cref="LogicPage.Header" />, because the real header is stored in the custom function block instead of the logic page.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Common)]
        [DisplayType(DisplayTypes.Text)]
        public override string Header
        {
            // Before a function block is assigned, the page's own header is used.
            get { return FunctionBlock == null ? base.Header : FunctionBlock.Header; }
        }

        /// <summary>
        /// Creates and sets up a GroupLogicPage from a list of configurationItemLogics. 
        /// Group function block will be placed in the middle of the selected according element bounding box.
        /// </summary>
        /// <param name="configurationItemLogics">The configuration item logics.</param>
        public GroupLogicPage(IList<ILogicItemWithSize> configurationItemLogics) : this()
        {
            // Assigning through the property runs the setter, which links GroupInputs and
            // GroupOutputs to the block's ports before any connection is built.
            FunctionBlock = new CustomFunctionBlock();
            TreeIcon = FunctionBlock.TreeIcon;
            Name = FunctionBlock.Name;
            // The selected items are removed from this page, so the function block's LogicPage is
            // where they live until now and where the block itself is placed.
            LogicPage lp = FunctionBlock.LogicPage;
            List<IPortProvider> portProviders = configurationItemLogics.OfType<IPortProvider>().ToList();
            // GroupConnections is computed once, before anything moves. Its Internal, Inputs and
            // Outputs lists are replayed below after every original connection has been removed.
            GroupConnections connections = new GroupConnections(configurationItemLogics);
            foreach (IConnection connection in connections.Connections)
            {
                connection.Remove();
            }

            // Each port provider is taken off the outer page before being added here, so it is
            // never on both pages.
            foreach (IPortProvider element in portProviders)
            {
                lp.RemovePortProvider(element);
                AddPortProvider(element);
            }
            
            // Notes move the same way but take no part in the bounding box or the connections.
            foreach (Note note in configurationItemLogics.OfType<Note>())
            {
                lp.RemoveNote(note);
                AddNote(note);
            }

            Rect boundingBox = LogicEditorViewModel.CalculateBoundingBox(portProviders);
            // Centers the block on the selection. Example: a box with Left 100, Width 200, Top 50,
            // Height 100 and a 60 by 40 block gives (100 + 100 - 30, 50 + 50 - 20) = (170, 80).
            Vector groupPosition = new Vector(boundingBox.Left + boundingBox.Width / 2.0 - FunctionBlock.Size.Width / 2.0, boundingBox.Top + boundingBox.Height / 2.0 - FunctionBlock.Size.Height / 2.0);
            // The centered point may overlap other items, so the outer page moves it to a free
            // grid position before the block is added.
            FunctionBlock.Position = lp.GetLegalGridPositionForItem(groupPosition, FunctionBlock, LogicEditorViewModel.SearchMode.All);
            lp.AddPortProvider(FunctionBlock);

            // Connections between two selected items are rebuilt unchanged on this page.
            foreach (IConnection connection in connections.Internal)
            {
                AddConnection(connection.Sink, connection.Source);
            }

            // Inputs go first, so each crossing connection gets a group item inside and a function
            // block port outside; see AddExternalConnections.
            AddExternalConnections(IoContainerTypes.Input, connections.Inputs);
            AddExternalConnections(IoContainerTypes.Output, connections.Outputs);

            // When the CustomFunctionBlock property changes, the tree icon becomes changeable
            // again only if it is null.
            this.AddPropertyChangedHandler(nameof(CustomFunctionBlock), () => IsTreeIconChangeable = CustomFunctionBlock == null);
        }
        
        /// <summary>
        /// Gets the custom function block.
        /// </summary>
        [SerializationType]
        public CustomFunctionBlock FunctionBlock
        {
            get { return myFunctionBlock; }
            set
            {
                // A null value is stored with no handlers or port links, so Header and GetName
                // fall back to the base page.
                myFunctionBlock = value;
                if (value != null)
                {
                    // Pairs GroupInputs[i] with the block's Inputs[i] by index; the block must
                    // have at least Inputs.Count input ports.
                    for (int i = 0; i < Inputs.Count; i++)
                    {
                        GroupInputs[i].CustomFunctionBlockPort = myFunctionBlock.Inputs[i];
                        // The for variable is shared by all iterations, so without this copy every
                        // handler would read the index left after the loop ended.
                        var localIndex = i;
                        myFunctionBlock.Inputs[i].AddPropertyChangedHandler(nameof(InputPort.TagName),
                            () => GroupInputs[localIndex].TagName = myFunctionBlock.Inputs[localIndex].TagName);
                    }
                    for (int i = 0; i < Outputs.Count; i++)
                    {
                        GroupOutputs[i].CustomFunctionBlockPort = myFunctionBlock.Outputs[i];
                        var localIndex = i;
                        myFunctionBlock.Outputs[i].AddPropertyChangedHandler(nameof(OutputPort.TagName),
                            () => GroupOutputs[localIndex].TagName = myFunctionBlock.Outputs[localIndex].TagName);
                    }
                    // Tag name, name and header changes on the block are mirrored onto this page;
                    // the header is raised without marking the page dirty.
                    value.AddPropertyChangedHandler(nameof(TagName), () => TagName = FunctionBlock.TagName);
                    value.AddPropertyChangedHandler(nameof(Name), UpdateName);
                    value.AddPropertyChangedHandler(nameof(Header), () => OnPropertyChangedNotDirty(nameof(Header)));
                    // The back reference lets the block reach this page, and UpdateName then
                    // applies the block's name right away.
                    value.GroupLogicPage = this;
                    UpdateName();
                }
            }
        }

        /// <inheritdoc />
        public override bool IsBlueprint => false;

        /// <inheritdoc />
        public override bool HidePageInExplorer
            => IsGroup && CustomFunctionBlock?.Library?.LibraryMode < LibraryMode.Show;

        /// <summary>
        /// Returns the function block the group logic is placed on or <c>null</c>, if not placed on any.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Common)]
        [DisplayType(DisplayTypes.GotoTarget, 3)]
        public LogicPage UsedOn => FunctionBlock?.LogicPage;

        /// <summary>
        /// Raises the change first so the station's logic page filter reads the new
        /// HidePageInExplorer value when it updates.
        /// </summary>
        public void UpdateVisibility()
        {
            OnPropertyChangedNotDirty(nameof(HidePageInExplorer));
            Station.LogicPageFilter.Update();
        }

        /// <summary>
        /// Pairs a connection on the outer page that Disperse removes with the two ports to connect
        /// directly in its place.
        /// </summary>
        private sealed class ExternalConnection
        {
            public ExternalConnection(IConnection connection, IConfigurationItemPort sink, IConfigurationItemPort source)
            {
                Connection = connection;
                Sink = sink;
                Source = source;
            }

            internal IConfigurationItemPort Sink { get; }

            internal IConfigurationItemPort Source { get; }

            internal IConnection Connection { get; }
        }

        /// <summary>
        /// Checks if the list of given <see cref="IConfigurationItemLogic"/> is groupable regarding the function block inputs | outputs, outputs to inputs, etc.
        /// </summary>
        /// <param name="configurationItemLogics">The list of selected logics</param>
        /// <exception cref="MeldaRoError"></exception>
        public static void CanCreateGroupLogicPage(IList<ILogicItemWithSize> configurationItemLogics)
        {
            GroupConnections connections = new GroupConnections(configurationItemLogics);

            // Distinct sinks are counted because one inner port with several outside sources gets
            // a single group input; more than 8 such ports is refused.
            if (connections.Inputs.Select(connection => connection.Sink).Distinct().Count() > 8)
            {
                MeldaRoError.Throw(ErrorTypes.GroupTooManyInputConnectionsError);
            }

            // Likewise counts distinct inner sources for outputs: one source fanning out to many
            // outside sinks uses one group output.
            if (connections.Outputs.Select(connection => connection.Source).Distinct().Count() > 8)
            {
                MeldaRoError.Throw(ErrorTypes.GroupTooManyOutputConnectionsError);
            }

            var configurationItemFunctionBlockList = configurationItemLogics.OfType<IConfigurationItemFunctionBlock>().ToList();
            if(configurationItemFunctionBlockList.Count == 0)
            {
                MeldaRoError.Throw(ErrorTypes.GroupNoFunctionblockSelectedError);
            }

            // After the loop, minimumFunctionBlockIndex holds the largest FunctionBlockIndex in
            // the selection. maximumFunctionBlockIndex holds the smallest index of a selected
            // block with an output connection that leaves the group, or uint.MaxValue if none has
            // one.
            uint minimumFunctionBlockIndex = 0;
            uint maximumFunctionBlockIndex = uint.MaxValue;
            foreach (var groupableItem in configurationItemFunctionBlockList)
            {
                if(!groupableItem.IsGroupable)
                {
                    MeldaRoError.Throw(ErrorTypes.GroupLogicPageAddErrorText, groupableItem.Name);
                }
                // A block counts only when one of its output ports holds a connection from
                // connections.Outputs; the inner loops stop at the first match.
                if (groupableItem.FunctionBlockIndex < maximumFunctionBlockIndex)
                {
                    var isLast = true;
                    foreach (var configurationItemPort in groupableItem.OutputPorts)
                    {
                        foreach (var connection in connections.Outputs)
                        {
                            if (configurationItemPort.ContainsConnection(connection.Id))
                            {
                                isLast = false;
                                break;
                            }
                        }

                        if(!isLast)
                        {
                            break;
                        }
                    }

                    if (!isLast)
                    {
                        maximumFunctionBlockIndex = groupableItem.FunctionBlockIndex;
                    }
                }
                // Updated for every selected block, whether or not it feeds the outside.
                if (groupableItem.FunctionBlockIndex > minimumFunctionBlockIndex)
                {
                    minimumFunctionBlockIndex = groupableItem.FunctionBlockIndex;
                }
            }

            // Looks for outside function blocks that feed a group input and whose index lies
            // between the two bounds found above.
            var outputConnections = connections.Inputs.Where(inputs => inputs.Source.PortProvider is IConfigurationItemFunctionBlock).ToList();
            if (outputConnections.Count > 0)
            {
                foreach (var conn in outputConnections)
                {
                    var foundFB = conn.Source.PortProvider as IConfigurationItemFunctionBlock;
                    // Example: selected blocks 2 and 7, block 2 feeds the outside, so the bounds
                    // are 2 and 7. An unselected block 5 feeding a group input is tested. If any
                    // group output path leads back to block 5, it is named by tag name, or by name
                    // if the tag is blank, and grouping fails.
                    if (foundFB.FunctionBlockIndex < minimumFunctionBlockIndex && foundFB.FunctionBlockIndex > maximumFunctionBlockIndex && !configurationItemFunctionBlockList.Any(fb => fb.Id.Equals(foundFB.Id)))
                    {

                        var cntInvalid = false;
                        foreach (var item in connections.Outputs)
                        {
                            cntInvalid = CheckConnections(item, foundFB);
                            if (cntInvalid) break;
                        }

                        if (cntInvalid)
                        {
                            var invalidItemName = string.IsNullOrWhiteSpace(foundFB.TagName) ? foundFB.Name : foundFB.TagName;
                            MeldaRoError.Throw(ErrorTypes.GroupNeededFunctionblockMissing, invalidItemName, foundFB.FunctionBlockIndex);
                        }
                    }
                }
            }
            // Inputs that come from a jump label sink are followed to the matching jump label
            // source and the function block feeding it.
            var jumpLabelConnections = connections.Inputs.Where(inputs => inputs.Source.PortProvider is IConfigurationItemJumpLabelSink).ToList();
            if (jumpLabelConnections.Count > 0)
            {
                foreach (var conn in jumpLabelConnections)
                {
                    var jumpLabelSource = (conn.Source.PortProvider as IConfigurationItemJumpLabelSink).JumpLabelSource;
                    // Only the first input port of the label source and its first connected port
                    // are checked; a source with no input leaves foundFB null and the entry is
                    // skipped.
                    var foundFB = jumpLabelSource.InputPorts.FirstOrDefault()?.ConfigurationItemPorts.FirstOrDefault()
                        ?.PortProvider as IConfigurationItemFunctionBlock;
                    // Unlike the check above, these bounds are inclusive.
                    if(foundFB != null && foundFB.FunctionBlockIndex <= minimumFunctionBlockIndex &&
                        foundFB.FunctionBlockIndex >= maximumFunctionBlockIndex)
                    {
                        if(!configurationItemFunctionBlockList.Any(fb => fb.Id.Equals(foundFB.Id)))
                        {
                            bool cntInvalid = false;
                            foreach (var item in connections.Outputs)
                            {
                                cntInvalid = CheckConnections(item, foundFB);
                                if (cntInvalid) break;
                            }

                            if (cntInvalid)
                            {
                                var invalidItemName = string.IsNullOrWhiteSpace(foundFB.TagName) ? foundFB.Name : foundFB.TagName;
                                MeldaRoError.Throw(ErrorTypes.GroupNeededFunctionblockMissingJumpLabel, invalidItemName, foundFB.FunctionBlockIndex);
                            }
                        }
                        else
                        {
                            // The function block feeding the label is itself selected, so the
                            // group would feed its own input through the label.
                            var invalidItemName = string.IsNullOrWhiteSpace(jumpLabelSource.TagName) ? jumpLabelSource.Name : jumpLabelSource.TagName;
                            MeldaRoError.Throw(ErrorTypes.GroupJumplabelCircularReference, invalidItemName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk from a connection's sink through function block outputs and jump label
        /// sources. Returns true once foundFB is reached; a null block, connection or sink returns
        /// false.
        /// </summary>
        private static bool CheckConnections(IConnection targetFBOutput, IConfigurationItemFunctionBlock foundFB)
        {
            if(foundFB != null && targetFBOutput != null && targetFBOutput.Sink != null)
            {
                // Sinks that are neither function blocks nor jump label sources end the path
                // there.
                var item = targetFBOutput.Sink.PortProvider as IConfigurationItemFunctionBlock;
                if (item != null)
                {
                    var nextFB = item;
                    if (nextFB.Id.Equals(foundFB.Id))
                    {
                        return true;
                    }
                    else if (nextFB.OutputPorts != null)
                    {
                        // Only ports of type OutputPort have their connections followed.
                        foreach (var outPort in nextFB.OutputPorts)
                        {
                            if (outPort is OutputPort)
                            {
                                foreach (var otherConn in (outPort as OutputPort).Connections)
                                {
                                    var rslt = CheckConnections(otherConn, foundFB);
                                    if (rslt)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                // A jump label source passes the signal on through its own outputs, so the walk
                // goes on through it.
                if (targetFBOutput.Sink.PortProvider is IConfigurationItemJumpLabelSource)
                {
                    var nextLabelSource = targetFBOutput.Sink.PortProvider as JumpLabelSource;
                    if (nextLabelSource.Outputs != null)
                    {
                        foreach (var lsOut in nextLabelSource.Outputs)
                        {
                            foreach (var otherSourceConn in lsOut.Connections)
                            {
                                if (CheckConnections(otherSourceConn, foundFB))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Dissolves a group into its connections again and adds the internal function blocks to <see cref="LogicPage" />.
        /// </summary>
        public void Disperse()
        {
            // Only function blocks are moved back out; the group input and output items on this
            // page are left behind.
            var fbs = PortProviders.OfType<IFunctionBlock>().ToList();
            Vector offset;
            try
            {
                // IsDragged stays true only while the bounding box and target position are worked
                // out, and the finally block resets it even if that throws.
                FunctionBlock.IsDragged = true;
                Rect bb = LogicEditorViewModel.CalculateBoundingBox(fbs);
                //geometric center of bounding box
                Vector center = (Vector)bb.TopLeft + new Vector(bb.Width / 2, bb.Height / 2);
                // Offset moves the box center onto the group block's center, shifted up by 10 for
                // the header. Example: block at (300, 200) of size 60 by 40 and box center (80,
                // 60) give (330, 220) - (80, 60) - (0, 10) = (250, 150).
                offset = FunctionBlock.Position + new Vector(FunctionBlock.Size.Width / 2, FunctionBlock.Size.Height / 2) - center - new Vector(0, 10); //...-10 to compensate for header
                FunctionBlock.LogicPage.GetLegalGridPositionForItems((Vector)bb.TopLeft + offset, fbs);
            }
            finally
            {
                FunctionBlock.IsDragged = false;
            }
            // Connections are read from the inner blocks before anything is removed, since the
            // removals below would empty them.
            GroupConnections connections = new GroupConnections(fbs);
            // External connections must be gathered before the function block leaves the outer
            // page, because they are found through its ports.
            List<ExternalConnection> externalConnections = GetExternalConnections(IoContainerTypes.Input, connections.Inputs);
            externalConnections.AddRange(GetExternalConnections(IoContainerTypes.Output, connections.Outputs));
            // All removals and re-additions form one undo collection, so a single undo restores
            // the group.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                foreach (ExternalConnection externalConnection in externalConnections)
                {
                    externalConnection.Connection.Remove();
                }

                // Removes both internal connections and those to the group input and output items
                // inside this page.
                foreach (IConnection connection in connections.Connections)
                {
                    connection.Remove();
                }

                foreach (IFunctionBlock ifw in fbs)
                {
                    RemovePortProvider(ifw);
                }
                FunctionBlock.LogicPage.RemovePortProvider(FunctionBlock);

                // ToList copies the notes first because RemoveNote changes the collection being
                // enumerated.
                foreach (Note note in ConfigurationItemsLogic.OfType<Note>().ToList())
                {
                    RemoveNote(note);
                    FunctionBlock.LogicPage.AddNote(note);
                }

                foreach (IFunctionBlock ifw in fbs)
                {
                    // Each block keeps its place relative to the others, shifted by the same
                    // offset, then snapped to a free grid spot on the outer page.
                    Vector legalPosition = FunctionBlock.LogicPage.GetLegalGridPositionForItem(ifw.Position + offset, ifw);
                    SetPortProviderPosition(ifw, legalPosition);
                    FunctionBlock.LogicPage.AddPortProvider(ifw);
                }

                foreach (IConnection connection in connections.Internal)
                {
                    FunctionBlock.LogicPage.AddConnection(connection.Sink, connection.Source);
                }

                // The outside ports that met the group block are now joined straight to the inner
                // ports they reached through it.
                foreach (ExternalConnection connection in externalConnections)
                {
                    FunctionBlock.LogicPage.AddConnection(connection.Sink, connection.Source);
                }
            }
        }

        /// <inheritdoc />
        internal override string GetName() => FunctionBlock == null ? base.GetName() : Station.LogicPages.GetUniqueName(FunctionBlock.GetName());

        /// <summary>
        /// Besides the page itself, the block that stands for the group on the outer page is
        /// removed; with no block, only the base removal runs.
        /// </summary>
        public override void RemoveLogicPage()
        {
            base.RemoveLogicPage();
            FunctionBlock?.LogicPage.RemoveConfigurationItemLogic(FunctionBlock);
        }

        /// <inheritdoc />
        public int ImageHeight => 110;

        /// <inheritdoc />
        public int ImageWidth => 110;

        /// <summary>
        /// Gives each inner port that crosses the edge one group input or output item on this page.
        /// It then joins the outside port to the function block port with the same index on the
        /// outer page. cfbSistersPorts[k] is the inner port served by group item k and by
        /// FunctionBlock port k.
        /// </summary>
        private void AddExternalConnections(IoContainerTypes type, IEnumerable<IConnection> connections)
        {
            List<ILogicConfigurationItemHardware> newDraggables = new List<ILogicConfigurationItemHardware>();
            List<IConfigurationItemPort> cfbSistersPorts = new List<IConfigurationItemPort>();
            foreach (IConnection connection in connections)
            {
                // An inner port already seen reuses its index, so several outer connections share
                // one group item and one block port.
                int cfbPortIndex = type == IoContainerTypes.Input ? cfbSistersPorts.IndexOf(connection.Sink) : cfbSistersPorts.IndexOf(connection.Source);

                if (-1 == cfbPortIndex)
                {
                    // New items take the next free index; when it reaches
                    // FunctionBlock.Inputs.Count, the connection is skipped with no item and no
                    // outer link.
                    cfbPortIndex = newDraggables.Count;
                    if (cfbPortIndex >= FunctionBlock.Inputs.Count)
                    {
                        continue;
                    }

                    ILogicConfigurationItemHardware draggable;

                    if (type == IoContainerTypes.Input)
                    {
                        draggable = (ILogicConfigurationItemHardware)GroupInputs[cfbPortIndex].NewInstance(true);
                        // The group input item is placed to the left of and above the outside
                        // source's position, nudged down 10, then moved to a free spot searching
                        // toward the bottom right.
                        draggable.Position = GetLegalGridPositionForItem(connection.Source.Position - (Vector)draggable.Size + new Vector(0, 10), draggable, LogicEditorViewModel.SearchMode.BottomRight);
                        cfbSistersPorts.Add(connection.Sink);
                    }
                    else
                    {
                        draggable = (ILogicConfigurationItemHardware) GroupOutputs[cfbPortIndex].NewInstance(true);
                        // The group output item is placed near the outside sink, 10 above it, and
                        // snapped the same way.
                        draggable.Position = GetLegalGridPositionForItem(connection.Sink.Position - new Vector(0, 10), draggable, LogicEditorViewModel.SearchMode.BottomRight);
                        cfbSistersPorts.Add(connection.Source);
                    }

                    AddPortProvider(draggable);

                    // newDraggables.Count and cfbSistersPorts.Count grow together, which keeps
                    // each index pointing at the same group item and inner port.
                    newDraggables.Add(draggable);

                    if (type == IoContainerTypes.Input)
                    {
                        AddConnection(draggable.Port, connection.Sink);
                    }
                    else
                    {
                        AddConnection(draggable.Port, connection.Source);
                    }
                }

                // Runs for new and reused indices alike, so every crossing connection gets its own
                // link on the outer page.
                if (type == IoContainerTypes.Input)
                {
                    FunctionBlock.LogicPage.AddConnection(connection.Source, FunctionBlock.Inputs[cfbPortIndex]);
                }
                else
                {
                    FunctionBlock.LogicPage.AddConnection(connection.Sink, FunctionBlock.Outputs[cfbPortIndex]);
                }
            }
        }

        /// <summary>
        /// Works from the inner side of each connection to a group item. It finds which GroupInputs
        /// or GroupOutputs entry holds the item on the other end and takes every outer connection
        /// on the function block port at that index. Each pairs the outer port with the inner port
        /// for Disperse.
        /// </summary>
        private List<ExternalConnection> GetExternalConnections(IoContainerTypes type, IEnumerable<IConnection> connections)
        {
            List<ExternalConnection> externalConnections = new List<ExternalConnection>();
            foreach (IConnection connection in connections)
            {
                bool isInput = type == IoContainerTypes.Input;
                IEnumerable<ConfigurationItemGroup> group = isInput ? GroupInputs : GroupOutputs;
                // For inputs the inner block is the sink and the group item the source; for
                // outputs it is the other way round.
                IPort functionBlockPort = isInput ? connection.Sink : connection.Source;
                IPort connectedPort = isInput ? connection.Source : connection.Sink;
                IEnumerable<IPort> cfbPorts = isInput ? FunctionBlock.Inputs : FunctionBlock.Outputs;
                // The index in GroupInputs or GroupOutputs is the same index used on the function
                // block's ports, matching how AddExternalConnections assigned them.
                IEnumerable<int> indizes =
                     group
                        .Select((f, i) => new
                        {
                            Factory = f,
                            Index = i
                        }) //combine to get index
                        .Where(f => f.Factory.ConfigurationItemPortProviders.Contains(connectedPort.PortProvider)) //Search for the inputs
                        .Select(f => f.Index); //get index
                //get all external connections for that port
                externalConnections.AddRange(indizes.SelectMany(index => cfbPorts.ElementAt(index).Connections).Select(c => new ExternalConnection(c, isInput ? c.Source : c.Sink, functionBlockPort)));
            }
            // The list may hold several entries for one inner port when its function block port
            // had more than one outer connection.
            return externalConnections;
        }
    }
}

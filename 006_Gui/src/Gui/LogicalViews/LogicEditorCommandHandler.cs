/*
 * Connects the logic editor's WPF commands to handlers: clipboard, alignment, grouping and
 * dispersing, input forcing, saving a page as a custom function block, panning and the logic
 * analyzer. Most handlers first call CommandShouldBeExecuted, which requires the docked current
 * view to be an editable logic view. They then hand the work to the CommandHandler of the current
 * station's current logic page. The forcing handlers instead check the connection's ForceMode and
 * pass the selected hardware items to the station's Logic. Longer actions run inside a WaitCursor,
 * and errors are shown to the user rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using MeldaRo.Gui.Tools;
using MeldaRo.Gui.Resources;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using static MeldaRo.ProjectConfiguration.Project;
using LogicConfiguration = MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Compiler;

namespace MeldaRo.Gui.LogicalViews
{
	internal static class LogicEditorCommandHandler
	{
		/// <summary>
		/// Helpermethod to register all commands available in the LogicEditor.
		/// </summary>
		public static void RegisterLogicViewCommands()
		{
			// Copy and Cut share IsItemSelected as their CanExecute check, so both are enabled
			// only while something is selected on the current logic page.
			RegisterCommand(new CommandBinding(ApplicationCommands.Copy, CopyExecuted, IsItemSelected));
			RegisterCommand(new CommandBinding(ApplicationCommands.Paste, PasteExecuted, PasteCanExecute));
			RegisterCommand(new CommandBinding(ApplicationCommands.Cut, CutExecuted, IsItemSelected));
			RegisterCommand(new CommandBinding(MeldaRoCommands.AlignLeft, AlignLeftExecuted, CanBeAligned));
			RegisterCommand(new CommandBinding(MeldaRoCommands.AlignRight, AlignRightExecuted, CanBeAligned));
			RegisterCommand(new CommandBinding(MeldaRoCommands.AlignTop, AlignTopExecuted, CanBeAligned));
			RegisterCommand(new CommandBinding(MeldaRoCommands.AlignBottom, AlignBottomExecuted, CanBeAligned));
			RegisterCommand(new CommandBinding(MeldaRoCommands.GroupingItems, GroupExecuted, GroupCanExecute));
			RegisterCommand(new CommandBinding(MeldaRoCommands.DisperseItems, DisperseExecuted, DisperseCanExecute));
			RegisterCommand(new CommandBinding(MeldaRoCommands.ForceInput, ForceInputExecuted, ForceInputCanExecute));
			// This binding and the next have no CanExecute handler, so WPF reports them as
			// executable whenever they reach this binding; their handlers then check ForceMode
			// themselves.
			RegisterCommand(new CommandBinding(MeldaRoCommands.DeactivateForcing, DeactivateForcing));
			RegisterCommand(new CommandBinding(MeldaRoCommands.ForceToggle, ForceInputsToggleExecuted));
			RegisterCommand(new CommandBinding(MeldaRoCommands.SaveAsNewCustomFunctionBlock, SaveAsNewCustomFunctionBlockExecuted, SaveCustomFunctionBlockCanExecute));
			RegisterCommand(new CommandBinding(MeldaRoCommands.Panning, Panning));
			RegisterCommand(new CommandBinding(MeldaRoCommands.StartLogicAnalyzer, StartLogicAnalyzerExecuted, StartLogicAnalyzerCanexecute));
		}

		private static void AlignBottomExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Each align handler maps its command to a MoveDirection; bottom alignment uses Down
			// and top alignment uses Up.
			if (CommandShouldBeExecuted())
				Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.AlignSelectedItemsExecuted(LogicConfiguration.LogicPage.MoveDirection.Down);
		}

		private static void AlignLeftExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.AlignSelectedItemsExecuted(LogicConfiguration.LogicPage.MoveDirection.Left);
		}

		private static void AlignRightExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.AlignSelectedItemsExecuted(LogicConfiguration.LogicPage.MoveDirection.Right);
		}

		private static void AlignTopExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.AlignSelectedItemsExecuted(LogicConfiguration.LogicPage.MoveDirection.Up);
		}

		private static void CanBeAligned(object sender, CanExecuteRoutedEventArgs e)
		{
			// When the guard fails, e.CanExecute keeps its default of false, so alignment is
			// disabled outside an editable logic view. Inside one, alignment needs at least two
			// selected items.
			if (CommandShouldBeExecuted())
				e.CanExecute = Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.AreMultipleItemsSelected();
		}

		private static bool CommandShouldBeExecuted()
		{
			// The null check comes first so that && short-circuits before IsEditable or ViewType
			// are read on a missing view.
			return GuiData.Instance.Settings.Dock.CurrentView != null && GuiData.Instance.Settings.Dock.CurrentView.IsEditable && GuiData.Instance.Settings.Dock.CurrentView.ViewType == ViewType.Logic;
		}

		private static void CopyExecuted(object s, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				// The using block restores the cursor when the WaitCursor is disposed, including
				// when CopyExecuted throws.
				using (new WaitCursor())
				{
					Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.CopyExecuted();
				}
			}
		}

		private static void CutExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				using (new WaitCursor())
				{
					Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.CutExecuted();
				}
			}
		}

		private static void DeactivateForcing(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
		{
			// Only ForceMode is checked here, not the current view, so forcing can be deactivated
			// from any view while forcing is active.
			if (GuiData.Instance.Settings.Connection.ForceMode)
			{
				Station station = Project.CurrentProject.CurrentStation;
				// OfType keeps only the selected hardware items and silently drops all others, so
				// the sequence may be empty.
				var items = station.CurrentLogicPage.SelectedItems.OfType<ILogicConfigurationItemHardware>();
				
				station.Logic.DeactivateForceMode(items);
			}
		}

		private static void DisperseCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				e.CanExecute = e.Parameter is GroupLogicPage || e.Parameter is CustomFunctionBlock;
		}

		private static void DisperseExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				try
				{
					using (new WaitCursor())
					{
						var page = e.Parameter as GroupLogicPage;
						var fb = e.Parameter as CustomFunctionBlock;
						// A custom function block is dispersed through its GroupLogicPage. If the
						// parameter is neither type, both casts yield null and nothing happens.
						if (fb != null)
						{
							page = fb.GroupLogicPage;
						}

						if (page != null)
						{
							page.Disperse();
						}
					}
				}
				catch (MeldaRoError error)
				{
					// MeldaRoError is caught before Exception, so errors that carry their own
					// presentation show themselves. Any other exception is reported as a
					// disperse-group error with its message.
					error.Show();
				}
#pragma warning disable 0168
				catch (Exception exception)
				{
					ErrorTypes.CircuitPageDisperseGroup.Show(exception.Message);
				}
#pragma warning restore 0168
			}
		}

		private static void ForceInputCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (GuiData.Instance.Settings.Connection.ForceMode)
			{
				Station station = Project.CurrentProject.CurrentStation;
				IEnumerable<ILogicConfigurationItemHardware> readOnlyItems = station.CurrentLogicPage.SelectedItems.OfType<ILogicConfigurationItemHardware>();
				// The station's Logic decides whether the selected hardware items may be forced.
				// When ForceMode is off, CanExecute stays false.
				e.CanExecute = station.Logic.CanActivateForceMode(readOnlyItems);
			}
		}

		private static void ForceInputExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (GuiData.Instance.Settings.Connection.ForceMode)
			{
				Station station = Project.CurrentProject.CurrentStation;
				
				var items = station.CurrentLogicPage.SelectedItems.OfType<ILogicConfigurationItemHardware>();
				station.Logic.ActivateForceMode(items);
			}
		}

		private static void ForceInputsToggleExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// This toggles every forced port of the station, whatever is currently selected.
			if (GuiData.Instance.Settings.Connection.ForceMode)
				Project.CurrentProject.CurrentStation.Logic.ToggleStateForAllForcedPorts();
		}

		private static void GroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				e.CanExecute = !Project.CurrentProject.CurrentStation.CurrentLogicPage.IsGroup;
		}

		private static void GroupExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				try
				{
					using (new WaitCursor())
					{
						// Grouping is validated before the name dialog opens, so the user is not
						// asked for a name when grouping would fail. Both catch blocks return
						// early for the same reason.
						Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.CheckCanBeGrouped();
					}
				}
				catch (MeldaRoError error)
				{
					error.Show();
					return;
				}
#pragma warning disable 0168
				catch (Exception exception)
				{
					MeldaRoError.Create(exception, ErrorTypes.GroupingErrorText).Show();
					return;
				}
#pragma warning restore 0168

				var dlg = new EnterNameDialog(Resource.GuiGroupName);
				// ShowDialog returns a nullable bool, so comparing it with true also treats a null
				// result as cancelled.
				if (dlg.ShowDialog() == true)
				{
					try
					{
						using (new WaitCursor())
						{
							// Only MeldaRoError is caught around the actual grouping; any other
							// exception propagates to the caller.
							Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.GroupExecuted(dlg.EnteredName);
						}
					}
					catch (MeldaRoError error)
					{
						error.Show();
					}
				}

			}
		}

		private static void IsItemSelected(object s, CanExecuteRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				e.CanExecute = Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.IsItemSelected();
		}

		private static void Panning(object sender, ExecutedRoutedEventArgs e)
		{
			// Panning is enabled by comparing the current view's Name with the logic view resource
			// string rather than by calling CommandShouldBeExecuted.
			if (GuiData.Instance.Settings.Dock.CurrentView.Name == Resource.GuiLogicView)
			{
				var control = Project.CurrentProject.CurrentStation.CurrentLogicPage.Control as LogicEditorUserControl;
				// ReSharper disable once PossibleNullReferenceException
				control.Panning();
			}
		}

		private static void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
				e.CanExecute = Project.CurrentProject.CurrentStation.CurrentLogicPage != null && Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler.PasteCanExecute();
		}

		private static void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				var control = Project.CurrentProject.CurrentStation.CurrentLogicPage.Control as LogicEditorUserControl;
				// A string parameter of exactly "Relative" pastes at the mouse position. Any other
				// value, including null, pastes at the scroll viewer's position.
				var relative = e.Parameter as string;
				try
				{
					using (new WaitCursor())
					{
						LogicPageCommandHandler handler = Project.CurrentProject.CurrentStation.CurrentLogicPage.CommandHandler;
						// relative means relativ to mouse position
						if (relative == "Relative")
						{
							// ReSharper disable once PossibleNullReferenceException
							System.Windows.Point p = control.GetMousePosition();
							// The Point is converted to a Vector offset. The boolean tells the
							// handler whether the position was taken from the mouse.
							handler.PasteExecuted((Vector)p, true);
						}
						else
						{
							// ReSharper disable once PossibleNullReferenceException
							System.Windows.Point point = control.GetScrollViewerPosition();
							handler.PasteExecuted((Vector)point, false);
						}
					}
				}
				catch (MeldaRoError error)
				{
					error.Show();
				}
#pragma warning disable 0168
				catch (Exception exception)
				{
					MsgBox.Show(exception.Message, Resource.GuiError);
				}
#pragma warning restore 0168
			}
		}

		private static void RegisterCommand(CommandBinding command)
		{
			// Bindings are added to the main window, so Application.Current.MainWindow must
			// already exist when RegisterLogicViewCommands runs.
			Application.Current.MainWindow.CommandBindings.Add(command);
		}

		private static void SaveAsNewCustomFunctionBlockExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The current page is cast to CustomLogicPage before the view check. The dialog's
			// TagNames, TreeIcon and Library are then passed to SaveAsNewCustomFunctionBlock.
			var lp = (CustomLogicPage)Project.CurrentProject.CurrentStation.CurrentLogicPage;
			if (CommandShouldBeExecuted())
			{
				var dlg = new CustomFunctionBlockDialog(lp);

				if (dlg.ShowDialog() == true)
				{
					using (new WaitCursor())
					{
						lp.SaveAsNewCustomFunctionBlock(dlg.TagNames, dlg.TreeIcon, dlg.Library);
					}
				}
			}
		}

		private static void SaveCustomFunctionBlockCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (CommandShouldBeExecuted())
			{
				// Only a custom function block's page (CustomLogicPage) can be saved as one.
				var customLogicPage = Project.CurrentProject.CurrentStation.CurrentLogicPage as CustomLogicPage;
				// Saving needs both a CustomLogicPage and a true Compiler.Result, so a page whose
				// compilation result is false cannot be saved as a function block.
				e.CanExecute = customLogicPage != null && customLogicPage.Compiler.Result;
			}
		}

		private static void StartLogicAnalyzerCanexecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// This check depends only on the connection settings, not on the current view.
			e.CanExecute = GuiData.Instance.Settings.Connection.CanLogicAnalyzerBeActived;
		}

		private static void StartLogicAnalyzerExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The same command toggles the analyzer, so executing it again does not open a second
			// one.
			LogicAnalyzerCreator.ToggleLogicAnalyzer();
		}
	}
}

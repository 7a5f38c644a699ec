/*
 * Defines a sizable free-text note that sits on a logic page and is registered in the project's
 * logic view while it is there. Size and Text changes go through the undo manager, while Position
 * changes raise a normal property change and drag state raises a change that does not mark the
 * note dirty. EditTextEvent is raised at most once, on first placement, and only for a note that
 * was not built from a GuiConfiguration. Selecting a note makes its page the station's current
 * page. A note is deselected only once it is no longer among that page's selected items.
 */
namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
   using System;
   using System.Windows;
   using System.Xml.Linq;
   using Gui.Interfaces;
   using ObjectRepository.Interfaces;
   using Tools.Safe.Serialization;
   using Interfaces;
   using Interfaces.Configuration;
   using Interfaces.Logic;
   using Resources;
   using Tools;

   [ConfigurationTag("Note")]
   [UserControlView("MeldaRo.Gui.UserControls.NoteUserControl, Gui")]
   public class Note : ConfigurationItemBase, ICreatedRepositoryItem, ILogicItemWithSize
   {
      /// <summary>
      /// The note counts as a function block base type, and its tag name cannot be edited.
      /// </summary>
      public Note()
      {
         TreeIcon = "24_Edit";
         ElementType = "Note";
         BaseType = BaseType.FunctionBlock;
         IsTagNameEditable = false;
      }

      #region EditTextEvent

      /// <summary>
      /// Raised from AddedToLogicPage only for a note whose GuiConfiguration was never set before
      /// its first placement.
      /// </summary>
      public event Action EditTextEvent;

      #endregion

      #region ICreatedRepositoryItem Members

      [SerializationType]
      public IRepositoryItem Factory { get; set; }

      #endregion

      #region ILogicConfigurationItem Members

      public override sealed XElement GuiConfiguration
      {
         get
         {
            return base.GuiConfiguration;
         }
         set
         {
            // Setting the flag before applying the configuration keeps AddedToLogicPage from
            // raising EditTextEvent for loaded or cloned notes.
            myIsInitialized = true;
            base.GuiConfiguration = value;
         }
      }

      #endregion

      #region Fields

      private bool myIsDragged;
      private bool myIsInitialized;
      private Vector myPosition;
      /// <summary>
      /// This is the default size of a new note, 200 by 100.
      /// </summary>
      private Size mySize = new Size(200, 100);
      private string myText = string.Empty;

      #endregion

      #region Properties

      public bool CanBeDispersed
      {
         get
         {
            return false;
         }
      }

      public bool CanBeGrouped
      {
         get
         {
            return true;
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
            // Drag state is not serialized, and repeating the same value raises no notification.
            if (value.Equals(myIsDragged))
            {
               return;
            }
            myIsDragged = value;
            OnPropertyChangedNotDirty("IsDragged");
         }
      }

      public LogicPage LogicPage { get; private set; }

      [SerializationType]
      public Vector Position
      {
         get
         {
            return myPosition;
         }
         set
         {
            // Moving a note to the position it already has raises nothing, and unlike Size and
            // Text, moves bypass the undo manager.
            if (value.Equals(myPosition))
            {
               return;
            }
            myPosition = value;
            OnPropertyChanged("Position");
         }
      }

      [SerializationType]
      public Size Size
      {
         get
         {
            return mySize;
         }
         set
         {
            // The old and new values go to the undo manager together with an action that stores
            // the value and notifies. There is no equality check here.
            AddToUndoManager("Size", mySize, value, () =>
                                                    {
                                                       mySize = value;
                                                       OnPropertyChanged("Size");
                                                    });
         }
      }

      [SerializationType]
      [DisplayCategory(DisplayCategoryAttribute.Categories.GeneralSettings, 0)]
      [DisplayType(DisplayTypes.Text, 1)]
      public string Text
      {
         get
         {
            return myText;
         }
         set
         {
            // Text edits are undoable in the same way as Size.
            AddToUndoManager("Text", myText, value, () =>
                                                    {
                                                       myText = value;
                                                       OnPropertyChanged("Text");
                                                    });
         }
      }

      public int ZIndex
      {
         get
         {
            // Every note reports the same stacking order, 0.
            return 0;
         }
      }

      #endregion

      #region Methods

      #region ILogicItemWithSize Members

      public void AddedToLogicPage(LogicPage logicPage)
      {
         // Select and Deselect read LogicPage, so they need the note to have been added to a page
         // first.
         LogicPage = logicPage;
         ProjectRegistry.Register(this, ViewType.Logic);
         if (!myIsInitialized)
         {
            if (EditTextEvent != null)
            {
               EditTextEvent();
            }
         }
         // Setting the flag after the first call means later placements never raise EditTextEvent
         // again.
         myIsInitialized = true;
      }

      public MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
      {
         // This returns null for every argument combination.
         return null;
      }

      public bool CanBeCloned()
      {
         return true;
      }

      public ILogicItemWithSize Clone()
      {
         // The clone receives only the GuiConfiguration, whose setter marks it initialized, so
         // placing the clone does not raise EditTextEvent.
         return new Note
                {
                   GuiConfiguration = GuiConfiguration
                };
      }

      public void RemovedFromLogicPage()
      {
         // This undoes the registration made in AddedToLogicPage.
         ProjectRegistry.Remove(this, ViewType.Logic);
      }

      #endregion

      #region IConfigurationItem Members

      public override void DeSelectAsCurrentConfigurationItem()
      {
         // A note that is still among the page's selected items stays current.
         if (!LogicPage.SelectedItems.Contains(this))
         {
            base.DeSelectAsCurrentConfigurationItem();
         }
      }

      public override void SelectAsCurrentConfigurationItem()
      {
         // The station switches to this note's page before the base selection runs.
         LogicPage.Station.CurrentLogicPage = LogicPage;
         base.SelectAsCurrentConfigurationItem();
      }

      #endregion

      #endregion
   }
}

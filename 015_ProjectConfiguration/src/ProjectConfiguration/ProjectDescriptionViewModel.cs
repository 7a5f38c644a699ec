/*
 * Holds a project's descriptive text (application name, customer and description) and a list of
 * timestamped notes, and raises property-change notifications for each of them. Its
 * GuiConfiguration goes to and from XML: the base element carries the serialized properties, and
 * each note is nested as its own child element. The nested Note type records when it was created
 * and exposes that time formatted for display, which LastNoteAsString joins with the note text.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

#endregion

namespace MeldaRo.ProjectConfiguration
{
    [ConfigurationTag("ProjectDescription")]
    public sealed class ProjectDescriptionViewModel : ConfigurationItemBase
    {
        #region Fields

        private string myApplicationName;
        private string myCustomer;
        private string myDescription;

        #endregion

        #region Constructor and Destructor

        public ProjectDescriptionViewModel()
        {
            // This is the same string as the ConfigurationTag on the class.
            ElementType = "ProjectDescription";
            Notes = new ObservableCollection<Note>();
            // Any add, remove or reset of notes also refreshes LastNoteAsString, which is derived
            // from the collection and has no setter of its own to raise the event.
            Notes.CollectionChanged +=
                delegate
                    {
                        OnPropertyChanged("Notes");
                        OnPropertyChanged("LastNoteAsString");
                    };
            // Starting from empty strings keeps the three text properties non-null until a caller
            // assigns null.
            ApplicationName = string.Empty;
            Customer = string.Empty;
            Description = string.Empty;
        }

        #endregion

        #region Public Properties

        [SerializationType]
        public string ApplicationName
        {
            get { return myApplicationName; }
            set
            {
                // This is an ordinal string comparison; an unchanged value returns early, so a
                // no-op assignment raises no PropertyChanged.
                if (value == myApplicationName)
                {
                    return;
                }
                myApplicationName = value;
                OnPropertyChanged("ApplicationName");
            }
        }

        [SerializationType]
        public string Customer
        {
            get { return myCustomer; }
            set
            {
                if (value == myCustomer)
                {
                    return;
                }
                myCustomer = value;
                OnPropertyChanged("Customer");
            }
        }

        [SerializationType]
        public string Description
        {
            get { return myDescription; }
            set
            {
                if (value == myDescription)
                {
                    return;
                }
                myDescription = value;
                OnPropertyChanged("Description");
            }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                // Notes are appended after the base element's content, each as the element
                // produced by that note's own GuiConfiguration.
                XElement xml = base.GuiConfiguration;
                foreach (Note note in Notes)
                {
                    xml.Add(note.GuiConfiguration);
                }
                return xml;
            }

            set
            {
                base.GuiConfiguration = value;
                // Descendants matches ProjectNote elements at any depth below value, and each one
                // is added to the existing Notes without clearing them first, so assigning the
                // same XML twice yields every note twice.
                foreach (var note in value.Descendants("ProjectNote"))
                {
                    Notes.Add(new Note {GuiConfiguration = note});
                }
            }
        }

        public ObservableCollection<Note> Notes { get; set; }

        public string LastNoteAsString
        {
            get
            {
                // This reads the first note in the collection, not the last. For a note whose Text
                // is "Started" the result is "[" + its LocalTime + "] Started"; with no notes it
                // is the empty string.
                Note note = Notes != null ? Notes.FirstOrDefault() : null;
                if (note != null)
                {
                    return "[" + note.LocalTime + "] " + note.Text;
                }
                return string.Empty;
            }
        }

        #endregion

        #region Types

        [ConfigurationTag("ProjectNote")]
        public sealed class Note : ConfigurationItemBase
        {
            #region Constructor and Destructor

            public Note()
            {
                ElementType = "ProjectNote";
                // The note is stamped with the local clock when it is created, and the private
                // setter keeps outside code from changing it through the property.
                Time = DateTime.Now;
                Text = string.Empty;
                User = string.Empty;
            }

            #endregion

            #region Public Properties

            [UsedImplicitly]
            public string LocalTime
            {
                // The time is formatted with the current culture, so the same Time displays
                // differently under different user locales.
                get { return Time.ToString(CultureInfo.CurrentCulture); }
            }

            [SerializationType]
            public string Text { get; set; }

            [SerializationType]
            public DateTime Time { get; private set; }

            [SerializationType]
            public string User { get; set; }

            #endregion
        }

        #endregion
    }
}

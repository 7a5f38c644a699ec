/*
 * Base for logic sink factories that number themselves through a ConsecutiveNumberGenerator
 * supplied by each subclass. When its own Parent is added as a child, it takes the next index if
 * none is set, registers that index, adds itself to all logic pages and records the parent's page
 * once. Removing the parent undoes the page entries, drops the jump label and deregisters the
 * index. Other children are removed only while the parent is attached.
 */
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public abstract class ConfigurationItemLogicSinkFactory : ConfigurationItemLogicFactory
    {
        private int myIndex;
        private bool myIsParentAdded;

        protected ConfigurationItemLogicSinkFactory()
        {
            BaseType = BaseType.LogicResult;
            // -1 marks an unassigned index, which AddConfigurationItemLogic replaces with the
            // generator's next number.
            Index = -1;
        }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.BasicSettings)]
        [DisplayType(DisplayTypes.Integer, 1)]
        public int Index
        {
            get
            {
                return myIndex;
            }

            set
            {
                if (value == myIndex)
                {
                    return;
                }
                myIndex = value;
                OnPropertyAndProjectCrcChanged("Index");
            }
        }

        public IConfigurationItemPortProvider Parent { get; set; }

        [DisplayCategoryAttribute(DisplayCategoryAttribute.Categories.BasicSettings)]
        [DisplayType(DisplayTypes.LogicPageItemList, 11)]
        public LogicPageItem SourceUsedOnPage { get; private set; }

        public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            if (child == Parent)
            {
                UsedOnLogicPages.Init(Parent);
                myIsParentAdded = true;
                // A preset index is kept, and only -1 draws a new number from the generator.
                if (Index == -1)
                {
                    Index = UsedFactory.GetNextIndex();
                }
                UpdateName();
                // Registration happens even for a kept index, so a preset value such as 5 is also
                // marked as used in the generator.
                UsedFactory.Register(Index);
                AddConfigurationItemOnAllLogicPages();

                // The source page is recorded only on the first add of the parent, so a later
                // re-add keeps the original page.
                if (SourceUsedOnPage == null)
                {
                    SourceUsedOnPage = new LogicPageItem(((ILogicPageItem)Parent).LogicPage);
                    SourceUsedOnPage.PortProviders.Add(Parent);
                }
            }
            base.AddConfigurationItemLogic(child);
        }

        protected abstract ConsecutiveNumberGenerator UsedFactory { get; }
        
        public override void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            if (child == Parent)
            {
                base.RemoveConfigurationItemLogic(child);
                myIsParentAdded = false;
                RemoveConfigurationItemOnAllLogicPages();
                Project.CurrentProject.CurrentStation.RemoveJumpLabel(this);
                // Index itself isn't reset here, so re-adding the parent later keeps and
                // re-registers the same number.
                UsedFactory.DeRegister(Index);
                return;
            }
            // Removals of other children are ignored while the parent is detached.
            if (myIsParentAdded)
            {
                base.RemoveConfigurationItemLogic(child);
            }
        }
    }
}

/*
 * Decides a FilterStatus for each tree item and tells registered visitors to re-run filtering
 * whenever a filter setting changes. Each concrete filter keeps its own settings and inherits the
 * visitor list and the IsEnabled switch from Filter, and its setters call UpdateFilter after
 * changing state. ViewFilter tests per-view visibility flags, IsElementSupportedByCpuFilter tests
 * CPU or module support, and StringComparisonFilter does a case-insensitive text match on name or
 * header.
 */
using System.Collections.Generic;
using System.Linq;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

using NLog;

#pragma warning disable 169

namespace MeldaRo.ObjectRepository
{
    public class ViewFilter : Filter
    {
        private ViewType myCurrentView;

        public ViewType CurrentView
        {
            get
            {
                return myCurrentView;
            }
            set
            {
                // The comparison goes through the property, so assigning the view that is already
                // current does not notify visitors.
                if (CurrentView != value)
                {
                    myCurrentView = value;
                    UpdateFilter();
                }
            }
        }

        public override FilterStatus Check(ITreeViewItem item)
        {
            // The view's integer value indexes the item's visibility flags, so a view whose value
            // is 2 reads element 2; a null item fails, and this check does not consult IsEnabled.
            if(item == null || !item.IsVisibleForViews[(int)CurrentView])
            {
                return FilterStatus.Failed;
            }
            return FilterStatus.Checked;
        }
    }

    public class IsElementSupportedByCpuFilter : Filter
    {
        private int myCurrentCpuId;
        private List<int> myModuleIdList;

        public int CurrentCpuId
        {
            get
            {
                return myCurrentCpuId;
            }
            set
            {
                if (myCurrentCpuId != value)
                {
                    myCurrentCpuId = value;
                    UpdateFilter();
                }
            }
        }

        public List<int> CurrentModuleIds
        {
            get
            {
                return myModuleIdList;
            }
            set
            {
                // Unlike CurrentCpuId, this setter does not compare with the old value, so
                // assigning the same list again still notifies visitors.
                myModuleIdList = value;
                UpdateFilter();
            }
        }

        public override FilterStatus Check(ITreeViewItem item)
        {
            if(!IsEnabled)
            {
                return FilterStatus.Checked;
            }

            // A CPU id of 0 accepts every item; otherwise the item passes if it supports the CPU
            // id itself or any id in the module list, and a null list skips that part.
            if (CurrentCpuId == 0 || item.IsCpuIdSupported(CurrentCpuId) || (CurrentModuleIds != null && CurrentModuleIds.Any(moduleId => item.IsCpuIdSupported(moduleId))))
            {
                return FilterStatus.Checked;
            }

            return FilterStatus.Failed;
        }
    }

    public class StringComparisonFilter : Filter
    {
        private string myFilterText;

        public string FilterText
        {
            get
            {
                return myFilterText;
            }
            set
            {
                if(myFilterText != value)
                {
                    myFilterText = value;
                    UpdateFilter();
                }
            }
        }

        public override FilterStatus Check(ITreeViewItem item)
        {
            FilterStatus result = FilterStatus.Checked;
            // With null or empty text every item stays Checked; otherwise a case-insensitive
            // substring match on Name or Header, each treated as empty when null, gives CheckedAll
            // (text "pump" matches Header "Main PUMP"), and no match gives NotChecked.
            if(!string.IsNullOrEmpty(FilterText))
            {
                if((item.Name ?? string.Empty).IndexOf(FilterText, System.StringComparison.OrdinalIgnoreCase) >= 0 || (item.Header ?? string.Empty).IndexOf(FilterText, System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    result = FilterStatus.CheckedAll;
                }
                else
                {
                    result = FilterStatus.NotChecked;
                }
            }
            return result;
        }
    }

    public abstract class Filter : IFilter<ITreeViewItem>
    {
        private readonly List<IVisitor> myVisitors;

        protected Filter()
        {
            myVisitors = new List<IVisitor>();
        }

        public abstract FilterStatus Check(ITreeViewItem item);

        public bool IsEnabled
        {
            get
            {
                return myIsEnabled;
            }
            set
            {
                // There is no comparison with the old value, so every assignment notifies all
                // visitors.
                myIsEnabled = value;
                UpdateFilter();
            }
        }

        public void AddVisitor(IVisitor visitor)
        {
            myVisitors.Add(visitor);
        }

        public void RemoveAllVisitors()
        {
            myVisitors.Clear();
        }

        /// <summary>
        /// Derived setters call this after changing their state; visitors are notified in the order
        /// they were added, and a visitor added twice is notified twice.
        /// </summary>
        protected void UpdateFilter()
        {
            foreach (var visitor in myVisitors)
            {
                visitor.UpdateFilter();
            }
        }

        private bool myIsEnabled = true;
    }
}

/*
 * Filters trees of items held in one or more registered collections and reports, node by node,
 * whether each item ends up checked. The filter list and the registered collections are shared
 * state. Adding a collection re-filters only that collection. Adding or removing a filter, or
 * calling UpdateFilter, re-filters every collection. Each pass walks the tree depth-first: it
 * merges the parent's status with every filter's verdict, folds in the children's results, and
 * then calls the abstract ChildIsChecked for each node it reaches.
 */
namespace MeldaRo.Tools
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class CollectionVisitor<T, U> : IVisitor where T : IChildrenProvider<U>, U where U : IChildrenProvider<U>
    {
        private readonly List<IFilter<U>> myFilters;

        protected CollectionVisitor()
        {
            this.myFilters = new List<IFilter<U>>();
        }

        protected CollectionVisitor(IEnumerable<IFilter<U>> filters)
        {
            // ToList makes the visitor's own list, and each filter gets a back reference to this
            // visitor through AddVisitor.
            this.myFilters = filters.ToList<IFilter<U>>();
            foreach (IFilter<U> filter in this.myFilters)
            {
                filter.AddVisitor(this);
            }
        }

        public void AddCollection(IEnumerable<T> collection)
        {
            myCollections.Add(collection);
            // Only the new collection is filtered here; collections already registered are left as
            // they are.
            UpdateFilter(collection);
        }

        public void AddFilter(IFilter<U> filter)
        {
            this.myFilters.Add(filter);
            filter.AddVisitor(this);
            UpdateFilter();
        }

        protected abstract void ChildIsChecked(U item, bool isChecked);

        protected FilterStatus FilterChild(U child, FilterStatus parentStatus = FilterStatus.Checked)
        {
            // Starts from the parent's status and folds in each filter's Check result through
            // Combine, in list order, so a parent's state passes down to its descendants.
            FilterStatus status = this.myFilters.Aggregate(parentStatus, (current, filter) => current.Combine(filter.Check(child)));
            // A node that failed has its children skipped, so ChildIsChecked is never called for
            // them; otherwise a non-failed aggregate of the children is merged in.
            if (status != FilterStatus.Failed)
            {
                FilterStatus status2 = this.FilterChildren(child.GetChildren(), status);
                if (status2 != FilterStatus.Failed)
                {
                    status = status.Combine(status2);
                }
            }
            ChildIsChecked(child, status.IsChecked());
            return status;
        }

        private FilterStatus FilterChildren(IEnumerable<U> children, FilterStatus parentStatus = FilterStatus.Checked)
        {
            // Starts as Checked, so a node with no children adds Checked to its own status;
            // children whose status is Failed do not count.
            FilterStatus checkedAll = FilterStatus.Checked;
            foreach (U arg in children)
            {
                FilterStatus status2 = this.FilterChild(arg, parentStatus);
                if (status2 != FilterStatus.Failed)
                {
                    checkedAll = checkedAll.Combine(status2);
                }
            }
            return checkedAll;
        }

        public void RemoveFilter(IFilter<U> filter)
        {
            myFilters.Remove(filter);
            UpdateFilter();
        }
        private void UpdateFilter(IEnumerable<T> collection)
        {
            // OfType drops null entries before the walk starts.
            FilterChildren(collection.OfType<U>());
        }
        public void UpdateFilter()
        {
            foreach (var collection in myCollections)
            {
                UpdateFilter(collection);
            }
        }
        private readonly IList<IEnumerable<T>> myCollections = new List<IEnumerable<T>>();
    }
}

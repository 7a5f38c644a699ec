/*
 * Contracts for filters that rate each item with a FilterStatus and accept visitors, and for
 * objects that update from another.
 */
using System.Windows;

namespace MeldaRo.Tools
{
    public enum FilterStatus
    {
        Checked, NotChecked, Failed, CheckedAll
    }

    public interface IFilter<in T>
    {
        void AddVisitor(IVisitor visitor);

        FilterStatus Check(T item);
    }

    public interface IVisitor
    {
        void UpdateFilter();
    }

    public interface IUpdateable<in T>
    {
        void Update(T fromObject);
    }
}

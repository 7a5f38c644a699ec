using System.Reflection;

namespace MeldaRo.Serialization
{
    /// <summary>
    /// Visits the classes, properties and arrays that the <see cref="ObjectGraphWalker"/> walks through.
    /// </summary>
    public interface IObjectVisitor
    {
        void VisitArrayEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits);

        void VisitArrayLeave(object instance, PropertyInfo propertyInfo);

        /// <returns>true when the visitor has handled the children itself and they are not to be walked.</returns>
        bool VisitClassEnter(object instance);

        void VisitClassLeave(object instance);

        void VisitPropertyEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits);

        void VisitPropertyLeave(object instance, PropertyInfo propertyInfo);
    }
}

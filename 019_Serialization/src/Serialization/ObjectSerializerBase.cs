/*
 * A visitor base whose hooks do nothing, so each derived serializer overrides only the events it
 * needs. Each instance owns one walker. VisitClassEnter returns false by default, which lets the
 * walker descend into properties.
 */
using System.Reflection;

namespace MeldaRo.Serialization
{
    public abstract class ObjectSerializerBase : IObjectVisitor
    {
        protected readonly ObjectGraphWalker Walker = new ObjectGraphWalker();

        public virtual void VisitArrayEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits)
        {
        }

        public virtual void VisitArrayLeave(object instance, PropertyInfo propertyInfo)
        {
        }

        /// <summary>
        /// Returning true would make the walker skip this instance's properties.
        /// </summary>
        public virtual bool VisitClassEnter(object instanced)
        {
            return false;
        }

        public virtual void VisitClassLeave(object instance)
        {
        }

        public virtual void VisitPropertyEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits)
        {
        }

        public virtual void VisitPropertyLeave(object instance, PropertyInfo propertyInfo)
        {
        }

        protected static string TypeName(object obj)
        {
            return obj.GetType().Name;
        }
    }
}

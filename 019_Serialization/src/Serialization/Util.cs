/*
 * Reflection helpers for the serialization attributes: attribute lookup with an availability flag,
 * a check that SequenceNo values are unique, and a per-type cache of properties in sequence order
 * that the walker reads for every class it visits.
 */
using NLog;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeldaRo.Serialization
{
    public static class Util
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly Dictionary<System.Type, PropertyInfo[]> TypeCache = new Dictionary<System.Type, PropertyInfo[]>();

        /// <summary>
        /// Groups public instance properties by SequenceNo and throws on the first number used more
        /// than once. The method returns normally when all numbers are unique.
        /// </summary>
        public static void CheckSerializationMemberAttributeUniqueness(System.Type type)
        {
            var sequenceNumbers =
                type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Select(x => (SerializationMemberAttribute)Attribute.GetCustomAttribute(x, typeof(SerializationMemberAttribute), true))
                    .Where(x => x != null)
                    .GroupBy(x => x.SequenceNo)
                    .Where(sequenceNumber => sequenceNumber.Count() > 1); // find sequence numbers that occur twice

            foreach (var number in sequenceNumbers)
            {
                var usageCount = number.Count();

                throw new MeldaRoException("Sequence number not unique! (sequence number {0} occurs {1} times in type \"{2}\")", number.Key, usageCount, type.Name);
            }
        }

        public static T GetCustomAttribute<T>(object obj) where T : System.Attribute
        {
            T attr = TryGetCustomAttribute<T>(obj);
            if (attr == null)
            {
                throw new MeldaRoException("Class {0} Attribute Type: {1} not found!", obj.GetType().Name, typeof(T).Name);
            }
            return attr;
        }

        /// <summary>
        /// available is true only for a non-null, non-empty result, and callers index [0] only
        /// after checking it. When several attributes match, the first one is used.
        /// </summary>
        public static T[] GetCustomAttributes<T>(MemberInfo memberInfo, out bool available) where T : System.Attribute
        {
            var attributes = memberInfo.GetCustomAttributes(typeof(T), true) as T[];
            available = (attributes != null) && (attributes.Length > 0);
            return attributes;
        }

        /// <summary>
        /// Properties without SerializationMemberAttribute sort as -1, ahead of every attributed
        /// one, and the walker then skips them. LINQ orderby is stable, so ties keep their
        /// GetProperties order. The same cached array is returned to every caller.
        /// </summary>
        public static IEnumerable<System.Reflection.PropertyInfo> GetPropertiesSortedBySerializationMemberAttributeOrder(System.Type type)
        {
            // The communication thread serializes SDOs while other threads serialize too.
            lock (TypeCache)
            {
                // Lookup and insert happen under the same lock, so each type's array is built and
                // stored once even with concurrent callers.
                if (!TypeCache.ContainsKey(type))
                {
                    TypeCache[type] = (from x in
                                           (from x in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                            select new { Property = x, Attribute = (SerializationMemberAttribute)Attribute.GetCustomAttribute(x, typeof(SerializationMemberAttribute), true) })
                                       orderby (x.Attribute != null) ? x.Attribute.SequenceNo : -1
                                       select x.Property
                              ).ToArray();
                }
                return TypeCache[type];
            }
        }

        /// <summary>
        /// Unlike GetCustomAttribute, returns null instead of throwing when the object's type,
        /// including its inherited attributes, has no such attribute.
        /// </summary>
        public static T TryGetCustomAttribute<T>(object obj) where T : System.Attribute
        {
            T attr = default(T);
            var attributes = obj.GetType().GetCustomAttributes(typeof(T), true) as T[];
            if ((attributes != null) && (attributes.Length > 0))
            {
                attr = attributes[0];
            }
            return attr;
        }
    }
}

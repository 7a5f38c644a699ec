/*
 * Renders the walked object graph as indented text: "+ Name" on entering a class, "- Name" on
 * leaving it, and one "Property: value" line per property, with one tab per nesting level. For
 * class A with X = 3 the output is "+ A", a tab then "X: 3", then "- A", each line ending with a
 * newline. The builder and the indentation belong to the instance, and the builder is never
 * cleared, so a later Serialize call on the same instance also returns the text of earlier calls.
 */
using NLog;
using System;
using System.Reflection;
using System.Text;

namespace MeldaRo.Serialization
{
    public sealed class StringSerializer : ObjectSerializerBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly StringBuilder myStringBuilder = new StringBuilder();
        private int myIndentation;

        private const string ArraySeparator = ", ";
        private const string Tab = "\t";

        public string Serialize(object obj)
        {
            var info = ObjectGraphWalker.GetClassInfo(obj);
            string stringTree = string.Empty;
            if (info.IsSerializable)
            {
                Walker.Walk(obj, this);
                stringTree = myStringBuilder.ToString();
            }
            return stringTree;
        }

        public override bool VisitClassEnter(object instance)
        {
            PrintClass(instance.GetType().Name, true);

            // The increment comes after the opening line is printed and the decrement before the
            // closing line. This keeps both markers at the parent's depth and the properties one
            // tab further in.
            myIndentation++;

            return false;
        }

        public override void VisitClassLeave(object instance)
        {
            myIndentation--;

            PrintClass(instance.GetType().Name, false);
        }

        public override void VisitPropertyEnter(object instance, PropertyInfo propertyInfo, uint sizeInBits)
        {
            // Only arrays of value-type elements reach this branch. Their elements are joined with
            // ", ", and a null array prints just the name.
            if (propertyInfo.PropertyType.IsArray)
            {
                Tabbify();

                myStringBuilder.AppendFormat("{0}: ", propertyInfo.Name);

                var value = propertyInfo.GetValue(instance, null) as Array;
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        myStringBuilder.Append(value.GetValue(i));
                        if (i < value.Length - 1)
                        {
                            myStringBuilder.Append(ArraySeparator);
                        }
                    }
                }
                myStringBuilder.Append(Environment.NewLine);
            }
            else
            {
                Tabbify();

                myStringBuilder.AppendFormat("{0}: ", propertyInfo.Name);
                myStringBuilder.Append(propertyInfo.GetValue(instance, null));
                myStringBuilder.Append(Environment.NewLine);
            }
        }

        private void PrintClass(string className, bool isOpen)
        {
            Tabbify();

            myStringBuilder.AppendFormat("{0} {1}{2}", isOpen ? "+" : "-", className, Environment.NewLine);
        }

        private void Tabbify()
        {
            for (int i = 0; i < myIndentation; i++)
            {
                myStringBuilder.Append(Tab);
            }
        }
    }
}

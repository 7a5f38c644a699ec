/*
 * Packs a function block's base configuration and up to three extra data objects into one "LFB"
 * XML element, each child tagged with a ConfigurationPart index. The two-argument class builds the
 * wrapper: it moves the base element's Id onto the wrapper, marks the base element as part 0 and
 * appends part 1. Each deeper class calls its base getter and then appends its own part (2, then
 * 3). The setters reverse this: each level extracts its part by index, deserializes it into its
 * data object, and passes the whole element down to its base.
 */
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public abstract class LargeFunctionBlockViewModelBase<TTargetConfiguration, TData1, TData2, TData3> : 
        LargeFunctionBlockViewModelBase<TTargetConfiguration, TData1, TData2>
        where TTargetConfiguration : FunctionBlockBase, new() where TData1 : new() where TData2 : new() where TData3 : new()
    {
        /// <summary>
        /// Serialized as ConfigurationPart 3 and restored from it.
        /// </summary>
        protected TData3 TargetConfig4 { get; } = new TData3();

        protected LargeFunctionBlockViewModelBase()
        {
            // Base constructors run first and set 2 and then 3, so this assignment of 4 is the
            // value that remains.
            ConfigurationBlockCount = 4;
        }

        public override XElement TargetConfiguration
        {
            get
            {
                XElement targetConfiguration = base.TargetConfiguration;
                // AddElement appends to the wrapper built by the base getter and returns that same
                // element.
                return AddElement(targetConfiguration,TargetConfig4,3);
            }
            set
            {
                // The whole wrapper is passed on unchanged, so each level reads only its own
                // indexed part.
                XElement xElement = GetConfigPart(value,3);
                ((object)TargetConfig4).XmlDeserialize(xElement);
                base.TargetConfiguration = value;
            }
        }
    }

    public abstract class LargeFunctionBlockViewModelBase<TTargetConfiguration, TData1, TData2> :
        LargeFunctionBlockViewModelBase<TTargetConfiguration, TData1>
        where TTargetConfiguration : FunctionBlockBase, new() where TData1 : new() where TData2 : new()
    {
        protected TData2 TargetConfig3 { get; } = new TData2();

        protected LargeFunctionBlockViewModelBase()
        {
            ConfigurationBlockCount = 3;
        }

        public override XElement TargetConfiguration
        {
            get
            {
                XElement targetConfiguration = base.TargetConfiguration;
                return AddElement(targetConfiguration,TargetConfig3,2);
            }
            set
            {
                XElement xElement = GetConfigPart(value,2);
                ((object)TargetConfig3).XmlDeserialize(xElement);
                base.TargetConfiguration = value;
            }
        }
    }

    public abstract class LargeFunctionBlockViewModelBase<TTargetConfiguration, TData1> : FunctionBlockViewModelBase<TTargetConfiguration>
        where TTargetConfiguration : FunctionBlockBase, new() where TData1 : new()
    {
        protected TData1 TargetConfig2 { get; } = new TData1();

        protected LargeFunctionBlockViewModelBase()
        {
            ConfigurationBlockCount = 2;
        }

        public override XElement TargetConfiguration
        {
            get
            {
                // A new wrapper is built on every read, so the result never shares nodes with an
                // earlier read.
                var targetConfiguration = new XElement("LFB");
                XElement targetConfiguration1 = base.TargetConfiguration;
                // The base element must carry an Id attribute here.
                string id = targetConfiguration1.Attribute("Id").Value;
                // Removing every attribute leaves the Id only on the wrapper and makes the part
                // index the inner element's sole attribute.
                targetConfiguration1.RemoveAttributes();
                targetConfiguration1.SetAttributeValue("ConfigurationPart", "0");
                targetConfiguration.SetAttributeValue("Id", id);
                targetConfiguration.Add(targetConfiguration1);

                AddElement(targetConfiguration, TargetConfig2, 1);
                return targetConfiguration;
            }
            set
            {
                // The base setter receives only the part 0 element, not the wrapper.
                XElement xElement = GetConfigPart(value,0);
                base.TargetConfiguration = xElement;
                XElement xElement1 = GetConfigPart(value,1);
                ((object)TargetConfig2).XmlDeserialize(xElement1);
            }
        }

        /// <summary>
        /// Searches all descendants named "FunctionBlock" for the first whose ConfigurationPart
        /// equals the decimal string of number, for example "2" for 2. Elements with any other name
        /// are not matched, and null is returned if nothing matches.
        /// </summary>
        protected XElement GetConfigPart(XElement element, uint number)
        {
            XElement configurationPart = 
                element.Descendants("FunctionBlock").FirstOrDefault(el =>
                    el.Attribute("ConfigurationPart")?.Value == number.ToString());
            return configurationPart;
        }

        /// <summary>
        /// Serializes the object, tags it with the index and appends it, so the passed element is
        /// changed in place as well as returned.
        /// </summary>
        protected XElement AddElement(XElement element, object theObject, uint index)
        {
            XElement xElement = ((object)theObject).XmlSerialize();
            xElement.SetAttributeValue("ConfigurationPart", index.ToString());
            element.Add(xElement);
            return element;
        }
    }
}

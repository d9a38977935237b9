// Stand-in for the host program's attribute management: attribute sets are small XML fragments
// that travel with an exported object into the 3D library.
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace torneTec.AttributeManagement
{
    [Guid("5F0C3E2A-7B1D-4C8E-9A41-2D6B8E0F7C13")]
    public interface IAttributeManager
    {
        string GetDefaultAttributeSetAsXmlFragment(int ordinal);
        AttributeSet GetAttributeSetFromFragment(string xmlFragment);
    }

    public class AttributeManager : IAttributeManager
    {
        /// <summary>
        /// The ordinal of the static-prop attribute set, the only set known here.
        /// </summary>
        public const int StaticProp = 6;

        public string GetDefaultAttributeSetAsXmlFragment(int ordinal)
        {
            if (ordinal != StaticProp)
            {
                throw new ArgumentOutOfRangeException("ordinal", ordinal, "only the static-prop set is known");
            }
            return "<AttributeSet kind=\"StaticProp\">" +
                   "<Attribute name=\"name\" type=\"string\"></Attribute>" +
                   "<Attribute name=\"rotation\" type=\"float[]\">0 0 0</Attribute>" +
                   "</AttributeSet>";
        }

        public AttributeSet GetAttributeSetFromFragment(string xmlFragment)
        {
            return new AttributeSet(XElement.Parse(xmlFragment));
        }
    }

    public class AttributeSet
    {
        private readonly XElement m_Element;

        public AttributeSet(XElement element)
        {
            m_Element = element;
        }

        /// <summary>
        /// The attribute of that name, or null when the set has none.
        /// </summary>
        public Attribute GetAttribute(string name)
        {
            XElement element = m_Element.Elements("Attribute").FirstOrDefault(a => (string)a.Attribute("name") == name);
            return element == null ? null : new Attribute(element);
        }

        public void AddAttribute(string name, string value, string type)
        {
            m_Element.Add(new XElement("Attribute", new XAttribute("name", name), new XAttribute("type", type), value));
        }

        public string GetAsXmlFragment()
        {
            return m_Element.ToString(SaveOptions.DisableFormatting);
        }
    }

    public class Attribute
    {
        private readonly XElement m_Element;

        public Attribute(XElement element)
        {
            m_Element = element;
        }

        /// <summary>
        /// Writes the value; an array is written as its items separated by spaces.
        /// </summary>
        public void SetValue(object value)
        {
            IEnumerable items = value as IEnumerable;
            if (items != null && !(value is string))
            {
                m_Element.Value = string.Join(" ", items.Cast<object>().Select(i => Convert.ToString(i, System.Globalization.CultureInfo.InvariantCulture)));
            }
            else
            {
                m_Element.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

/*
 * Defines the XmlSerializer mapping for a localization file: a stringresources root whose strings
 * list holds string entries, each keyed by an id attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer
{
    [XmlArray("strings")]
    [XmlArrayItem("string")]
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}
public class XMLLocalizedStringNode
{
    [XmlAttribute("id")]
    public string id;
    /// <summary>
    /// Each field maps to a child element named after a language code.
    /// </summary>
    public string en;
    public string sk;
    public string es;
    public string pt;
    public string it;
    public string de;
    public string fr;
    public string ru;
    public string chn;
    public string chns;
}

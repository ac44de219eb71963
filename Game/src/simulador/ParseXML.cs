/*
 * Turns an XML match description into a MatchData and offers small attribute and child-element
 * readers for parsing code. Lookups search all descendants by tag name, numbers are parsed
 * straight from attribute text, and failures show up as null, an empty string or an exception,
 * depending on the helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace simulador
{
    public class ParseXML
    {

        public static MatchData getMatchData(String data)
        {
            try
            {
                //  Document & Element
                System.Xml.XmlDocument doc;
                doc = new System.Xml.XmlDocument();
                // With no resolver, no external entities or DTDs are fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(data);


                // Merges adjacent text nodes so InnerText reads are consistent.
                doc.Normalize();

                //  <match></match>
                System.Xml.XmlNodeList nlGame = doc.GetElementsByTagName("match");
                // Takes the first match element anywhere in the document; if there is none, null
                // is passed to MatchData.parse.
                System.Xml.XmlElement elmGame = nlGame.Item(0) as System.Xml.XmlElement;
                MatchData evento_juego = MatchData.parse(elmGame);
                return evento_juego;


            }
            catch (Exception e)
            {
                // Any load or parse failure is only printed, and the caller receives null.
                Console.Out.WriteLine(e.Message);
            }

            return null;
        }

        public static int getAttributeInt(System.Xml.XmlElement node, String attr)
        {
            // A missing attribute gives empty text, so Parse throws; digits are read using the
            // current culture.
            int res = int.Parse(node.GetAttribute(attr));
            return res;
        }
        public static string getAttributeString(System.Xml.XmlElement node, String attr)
        {
            string res = node.GetAttribute(attr);
            return res;
        }

        public static float getAttributeFloat(System.Xml.XmlElement node, String attr)
        {

            System.Globalization.CultureInfo currentInfo = System.Globalization.CultureInfo.InstalledUICulture;
            // Make a clone that we can modify
            System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)currentInfo.NumberFormat.Clone();

            // Use the Nfi variable to force a "." as decimal separator
            nfi.NumberDecimalSeparator = ".";

            var text = node.GetAttribute(attr);
            var value = float.Parse(text, nfi);

            return value;
        }

        public static System.Xml.XmlElement[] getChildNodesByName(System.Xml.XmlElement node, String name)
        {

            // Matches descendants at any depth, not just direct children, in document order.
            List<System.Xml.XmlElement> al = new List<System.Xml.XmlElement>(node.GetElementsByTagName(name).OfType<System.Xml.XmlElement>());
            System.Xml.XmlElement[] childNodes = al.ToArray();
            return childNodes;
        }

        public static System.Xml.XmlElement getChildNode(System.Xml.XmlElement node, String name)
        {

            System.Xml.XmlElement[] childNodes = getChildNodesByName(node, name);
            // Returns null when there are zero or several matches.
            if (childNodes.Length != 1)
                return null;
            return childNodes[0];
        }

        public static String getChildNodeText(System.Xml.XmlElement node, String name)
        {
            System.Xml.XmlElement[] childNodes = getChildNodesByName(node, name);
            if (childNodes.Length != 1)
                return string.Empty;

            // InnerText joins the text of every descendant.
            return childNodes[0].InnerText;
        }

    }
}

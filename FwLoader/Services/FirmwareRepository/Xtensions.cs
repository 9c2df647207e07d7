/*
 * Helpers that run XPath queries on LINQ to XML nodes and turn missing, repeated or blank elements
 * into XmlException with a shared format message, so the repository loader can read a required
 * value in one call. GetValue builds on GetNode, which builds on GetNodes, and each layer adds one
 * more check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FwLoader.Services.FirmwareRepository
{
    public static class Xtensions
    {
        private const string FORMAT_EXCEPTION_TEXT = "Файл репозитория прошивок имеет неверный формат.";

        public static XElement GetNode(this XNode n, string xPath)
        {
            IList<XElement> arr = GetNodes(n, xPath);
            // Zero matches never reach this point because GetNodes has already thrown, so Single
            // always sees exactly one element.
            if (arr.Count > 1)
            {
                throw new XmlException(FORMAT_EXCEPTION_TEXT + @" cуществует нескольео элементов " + xPath + @".");
            }
            return arr.Single();
        }

        public static bool ContainsChildNode(this XNode n, string xPath)
        {
            // Unlike GetNodes, finding no match returns false instead of throwing, which allows
            // optional elements.
            IList<XElement> arr = _getNodes(n, xPath);
            return arr != null && arr.Any() ;
        }

        public static IList<XElement> GetNodes(this XNode n, string xPath)
        {
            IList<XElement> arr = _getNodes(n, xPath);
            if (arr == null || !arr.Any())
            {
                throw new XmlException(FORMAT_EXCEPTION_TEXT + @" элемент " + xPath + @" не найден.");
            }
            return arr;
        }

        public static string GetValue(this XNode n, string xPath)
        {
            var e = n.GetNode(xPath);
            var r = e.Value;
            // Whitespace-only content counts as missing. The message names the element by its full
            // path.
            if (string.IsNullOrWhiteSpace(r))
            {
                throw new XmlException(FORMAT_EXCEPTION_TEXT + @" значение элемента " + e.getXPath() + @" не найдено.");
            }
            return r;
        }

        private static IList<XElement> _getNodes(XNode n, string xPath)
        {
            var arr = n.XPathSelectElements(xPath);
            // Reuses the sequence when it is already a list; otherwise materialises it so callers
            // can count it.
            return (arr as IList<XElement>) ?? arr.ToList();
        }

        private static string getXPath(this XElement e)
        {
            // Recurses through the parents, e.g. description under module under firmwares gives
            // "/firmwares/module/description", with no positional index.
            string ret = @"/" + e.Name.ToString();
            if (e.Parent != null)
            {
                ret = e.Parent.getXPath() + ret;
            }
            return ret;
        }
    }
}

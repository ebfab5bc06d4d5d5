/*
 * Holds one Revit element with its measured sizes and quantity. Descriptive text is read from the
 * element each time it is asked for, and an unset element yields empty strings.
 */
using System;
using Autodesk.Revit.DB;

namespace RevitEstimate.Models
{
    public class ElementMeasurement : ICloneable
    {
        private Document _doc;

        public Element Element { get; set; }
        public string ElementId => Element?.Id.ToString() ?? "";
        public string Category => Element?.Category?.Name ?? "";
        public string Family => (Element as FamilyInstance)?.Symbol?.FamilyName ?? "";
        public string Type => Element?.Name ?? "";
        public string Level { get; set; }
        public string EstimateItem { get; set; }
        public string Unit { get; set; }

        public double L { get; set; }
        public double B { get; set; }
        public double D_H { get; set; }
        public double No { get; set; } = 1.0;
        public double Qty { get; set; }

        public ElementMeasurement(Element element, Document doc)
        {
            Element = element;
            _doc = doc;
            Level = "Level 1";
        }

        private ElementMeasurement() { }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the same Element and document references,
        /// while its own numbers and strings can then be set independently.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}

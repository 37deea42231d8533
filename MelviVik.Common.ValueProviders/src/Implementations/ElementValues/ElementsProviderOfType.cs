/*
 * Returns a Revit document's elements for one type chosen at construction, by passing the document
 * and that type to CollectorUtils.GetElementsOfCategoryClass.
 */
using System.Collections.Generic;
using MelviVik.Common.ValueProviders.Interfaces;
using MelviVik.ElementUtils;
using Autodesk.Revit.DB;

namespace MelviVik.Common.ValueProviders.Implementations.ElementValues
{
    public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
    {
        /// <summary>
        /// Set once in the constructor and reused on every Provide call.
        /// </summary>
        private System.Type _type;

        public ElementsProviderOfType(System.Type type)
        {
            _type = type;
        }

        public List<Element> Provide(Document doc)
        {
            return CollectorUtils.GetElementsOfCategoryClass(doc, _type);
        }
    }
}

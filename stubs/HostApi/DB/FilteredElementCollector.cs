// Stand-in for the host application (the host is not on these machines): the collector that
// filters a document's elements by class, category and filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> m_elements;

        public FilteredElementCollector(Document document)
        {
            m_elements = document.Elements;
        }

        /// <summary>
        /// Any type is accepted here, whereas Revit throws for types with no native counterpart,
        /// such as Room, which has to be collected as SpatialElement.
        /// </summary>
        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);

        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)category);

        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));

        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);

        private FilteredElementCollector Where(Func<Element, bool> predicate)
        {
            m_elements = m_elements.Where(predicate).ToList();
            return this;
        }

        public IEnumerator<Element> GetEnumerator() => m_elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<int> m_categories;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories)
        {
            m_categories = new HashSet<int>(categories.Select(c => (int)c));
        }

        public override bool PassesFilter(Element element) => element.Category != null && m_categories.Contains(element.Category.Id.IntegerValue);
    }
}

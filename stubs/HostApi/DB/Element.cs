// Stand-in for the host application (the host is not on these machines): the element model
// that the add-in reads. Constructors and setters are the stand-in's own, for building a model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// This stub lists only twenty categories, while Revit's BuiltInCategory has far more.
    /// </summary>
    public enum BuiltInCategory
    {
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Floors = -2000032,
        OST_Columns = -2000100,
        OST_Stairs = -2000120,
        OST_Rooms = -2000160,
        OST_ElectricalEquipment = -2001040,
        OST_ElectricalFixtures = -2001060,
        OST_LightingFixtures = -2001120,
        OST_MechanicalEquipment = -2001140,
        OST_PlumbingFixtures = -2001160,
        OST_StructuralFoundation = -2001300,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_LightingDevices = -2008087,
        OST_FireAlarmDevices = -2008085,
        OST_CableTray = -2008130,
        OST_Conduit = -2008132,
        OST_Rebar = -2009000
    }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;

        public override int GetHashCode() => IntegerValue;

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(ElementId a, ElementId b) => !(a == b);

        public override string ToString() => IntegerValue.ToString();

        public ElementIdProxy getProxy() => new ElementIdProxy(IntegerValue);
    }

    public class Category
    {
        public Category(BuiltInCategory category)
        {
            Id = new ElementId((int)category);
            // "OST_CableTray" is shown as "Cable Tray".
            Name = Regex.Replace(category.ToString().Substring(4), "(?<=[a-z])(?=[A-Z])", " ");
        }

        public ElementId Id { get; }
        public string Name { get; }
    }

    public class Element
    {
        private readonly Dictionary<string, Parameter> m_parameters = new Dictionary<string, Parameter>();
        private readonly Dictionary<BuiltInParameter, Parameter> m_builtInParameters = new Dictionary<BuiltInParameter, Parameter>();
        private BoundingBoxXYZ m_boundingBox;

        public Element(string name)
        {
            Name = name;
        }

        public Element(BuiltInCategory category, string name) : this(name)
        {
            Category = new Category(category);
        }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public string Name { get; set; }
        public Category Category { get; }
        public Location Location { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;

        /// <summary>
        /// The element's type; Document.Add adds it to the document too.
        /// </summary>
        public ElementType TypeElement { get; set; }

        public ElementId GetTypeId() => TypeElement?.Id ?? ElementId.InvalidElementId;

        public void SetBoundingBox(XYZ min, XYZ max)
        {
            m_boundingBox = new BoundingBoxXYZ { Min = min, Max = max };
        }

        /// <summary>
        /// A new box on every call, as the host gives, so a caller that widens it changes nothing here.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            return m_boundingBox == null ? null : new BoundingBoxXYZ { Min = m_boundingBox.Min, Max = m_boundingBox.Max };
        }

        public Parameter SetParameter(string name, double value) => m_parameters[name] = new Parameter(value);

        public Parameter SetParameter(string name, int value) => m_parameters[name] = new Parameter(value);

        public Parameter SetParameter(BuiltInParameter parameter, double value) => m_builtInParameters[parameter] = new Parameter(value);

        public Parameter LookupParameter(string name)
        {
            m_parameters.TryGetValue(name, out Parameter parameter);
            return parameter;
        }

        public Parameter get_Parameter(BuiltInParameter parameter)
        {
            m_builtInParameters.TryGetValue(parameter, out Parameter found);
            return found;
        }
    }

    public class ElementType : Element
    {
        public ElementType(string familyName, string name) : base(name)
        {
            FamilyName = familyName;
        }

        public ElementType(BuiltInCategory category, string familyName, string name) : base(category, name)
        {
            FamilyName = familyName;
        }

        public string FamilyName { get; }
    }

    public class Level : Element
    {
        public Level(string name, double elevation) : base(name)
        {
            Elevation = elevation;
        }

        public double Elevation { get; }
    }

    public class Document
    {
        private readonly List<Element> m_elements = new List<Element>();
        private int m_nextId = 1;
        private readonly DocumentProxy m_proxy;

        public Document()
        {
            m_proxy = new DocumentProxy(this);
        }

        public DocumentProxy getProxy() => m_proxy;

        public IEnumerable<Element> Elements => m_elements;

        /// <summary>
        /// Gives the element the next id; its type, when it has one, is added first.
        /// </summary>
        public T Add<T>(T element) where T : Element
        {
            if (element.TypeElement != null && element.TypeElement.Document != this)
            {
                Add(element.TypeElement);
            }
            element.Id = new ElementId(m_nextId++);
            element.Document = this;
            m_elements.Add(element);
            return element;
        }

        public Element GetElement(ElementId id)
        {
            return m_elements.FirstOrDefault(e => e.Id == id);
        }
    }

    /// <summary>
    /// Empty in this stub; Revit's ElementSet is an enumerable set of elements with Insert,
    /// Contains and Size.
    /// </summary>
    public class ElementSet
    {
    }
}

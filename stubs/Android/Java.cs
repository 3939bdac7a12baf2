// Stand-in for the Java interop types of Mono.Android that the project uses.
namespace Java.Lang
{
    public class Object
    {
        /// <summary>
        /// An array passed to Java arrives as one Java object.
        /// </summary>
        public static implicit operator Object(Object[] items) => new ObjectArray(items);
    }

    public class ObjectArray : Object
    {
        public ObjectArray(Object[] items)
        {
            Items = items;
        }

        public Object[] Items { get; }
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Exposes a method to Java under the given name; the host calls a page's jsBridge through it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ExportAttribute : System.Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

// PhotoUtils imports Java.IO and uses none of its types: one type lets the import resolve.
namespace Java.IO
{
    public class IOException : System.Exception
    {
    }
}

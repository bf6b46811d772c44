/*
 * Declares three attributes that tag result classes and their members for database mapping; only
 * DatabaseColumnAttribute carries data, a column number.
 */
using System;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.Database
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class DatabaseColumnAttribute : Attribute
    {
        public int Index { get; private set; }

        /// <summary>
        /// The number is stored as given, with no range check.
        /// </summary>
        public DatabaseColumnAttribute(int index)
        {
            Index = index;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class DatabaseResultAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class DatabaseUsingAttribute : System.Attribute
    {

    }

}

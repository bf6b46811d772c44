/*
 * Data table contract: Build takes a container object and a validity switch, returns a bool, and
 * can set message through ref.
 */
namespace Evdebex.Xml
{
    using System;

    public interface IDataTable
    {
        bool Build(ref string message, object container, bool checkValidity);

        System.Type Container { get; }

        string XmlFileName { get; }
    }
}

using System.Collections.Generic;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    /// <summary>
    /// A context menu handed to the host: its items, and the custom items the host makes and
    /// adds to it.
    /// </summary>
    public interface IMenu
    {
        IItems Items { get; }

        IMenuItem CreateMenuItem(string key, string text);

        ISeparItem CreateSeparItem(string key);
    }

    /// <summary>
    /// The menu's items; an added item shows in the menu.
    /// </summary>
    public interface IItems : IEnumerable<IItem>
    {
        void Add(IItem item);
    }

    public interface IItem
    {
        bool IsCustom { get; }

        bool IsVisible { get; }
    }

    public interface IMenuItem : IItem
    {
        string Text { get; set; }

        bool IsEnable { get; set; }

        bool IsDefault { get; set; }

        event Click Click;

        event Click2 Click2;
    }

    public interface ISeparItem : IItem
    {
    }
}

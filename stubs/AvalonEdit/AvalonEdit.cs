// Stand-in for the AvalonEdit text editor (not served by the package registry).
// TextEditor is a plain editable text box; a highlighting definition is read from its XSHD XML
// and kept by name, but nothing is coloured.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            TextArea = new Editing.TextArea();
        }

        /// <summary>
        /// ShowLineNumbers is only stored in this stub; in AvalonEdit, setting it adds a
        /// line-number margin to the editor.
        /// </summary>
        public bool ShowLineNumbers { get; set; }
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
        public Editing.TextArea TextArea { get; }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        public Rendering.TextView TextView { get; } = new Rendering.TextView();
    }
}

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView
    {
        public Thickness Margin { get; set; }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    public class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public void RegisterHighlighting(IHighlightingDefinition definition)
        {
            definitions[definition.Name ?? ""] = definition;
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            return definitions.TryGetValue(name, out IHighlightingDefinition d) ? d : null;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        private class Definition : IHighlightingDefinition
        {
            public string Name { get; set; }
        }

        /// <summary>Reads the name of an XSHD definition and registers it.</summary>
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager manager)
        {
            Definition definition = new Definition();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "SyntaxDefinition")
                {
                    definition.Name = reader.GetAttribute("name");
                    break;
                }
            }
            // This stub reads only the name attribute and registers the result with the manager
            // itself; AvalonEdit's loader parses and validates the whole XSHD and leaves
            // registration to the caller.
            manager.RegisterHighlighting(definition);
            return definition;
        }
    }
}

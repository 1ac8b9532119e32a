/*
 * Bundles a WPF Polygon with its name, brush, enabled and selected flags, and a list of Ellipse
 * handles that starts empty rather than null.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace TalveVio
{
    class EditablePolygon
    {
        public Polygon Polygon { get; set; }
        public string Name { get; set; }
        public SolidColorBrush Brush { get; set; }
        public bool Enabled { get; set; }
        public bool IsSelected { get; set; }
        public List<Ellipse> Handles { get; set; } = new List<Ellipse>();
    }
}

// Stand-in for the DevExpress WinForms controls, which no package registry serves: the members
// that Quest.JobManagement.UI calls, written from those callers, with plain painting.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils
{
    /// <summary>Which of an appearance's settings are used.</summary>
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseForeColor { get; set; }
    }

    /// <summary>Colours and font of a painted element.</summary>
    public class AppearanceObject
    {
        private readonly AppearanceOptions m_options = new AppearanceOptions();

        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get { return m_options; } }
    }

    /// <summary>A list of images, filled from an ImageCollectionStreamer.</summary>
    public class ImageCollection : Component, ISupportInitialize
    {
        private readonly System.Collections.Generic.List<Image> m_images = new System.Collections.Generic.List<Image>();

        public ImageCollection() { }

        public ImageCollection(IContainer container) { if (container != null) container.Add(this); }

        public System.Collections.Generic.List<Image> Images { get { return m_images; } }

        public ImageCollectionStreamer ImageStream
        {
            // Reports only the image count and the first image's width, or 16 when the list is
            // empty. It carries no pixels, unlike the DevExpress streamer, which holds the images
            // themselves.
            get { return new ImageCollectionStreamer(m_images.Count, m_images.Count > 0 ? m_images[0].Width : 16); }
            set
            {
                m_images.Clear();
                if (value == null) return;
                // Each image comes back as a blank square bitmap of the stored size, so pictures
                // set in the designer do not appear here as they would with DevExpress.
                for (int i = 0; i < value.Count; i++) m_images.Add(new Bitmap(value.Size, value.Size));
            }
        }

        public void BeginInit() { }

        public void EndInit() { }
    }

    /// <summary>
    /// Persisted form of an ImageCollection: here the number of blank square images and their size,
    /// written as "count,size" in a resource.
    /// </summary>
    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer(int count, int size)
        {
            Count = count;
            Size = size;
        }

        public int Count { get; private set; }
        public int Size { get; private set; }
    }

    public class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null) return base.ConvertFrom(context, culture, value);
            string[] parts = s.Split(',');
            return new ImageCollectionStreamer(int.Parse(parts[0]), int.Parse(parts[1]));
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Wraps a Graphics with cached pens and brushes.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly System.Collections.Generic.Dictionary<Color, Pen> m_pens = new System.Collections.Generic.Dictionary<Color, Pen>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public Pen GetPen(Color color)
        {
            Pen pen;
            if (!m_pens.TryGetValue(color, out pen))
            {
                pen = new Pen(color);
                m_pens[color] = pen;
            }
            return pen;
        }

        public void FillRectangle(Brush brush, Rectangle r)
        {
            Graphics.FillRectangle(brush, r);
        }

        public void DrawRectangle(Pen pen, Rectangle r)
        {
            Graphics.DrawRectangle(pen, r);
        }

        public void Dispose()
        {
            foreach (Pen pen in m_pens.Values) pen.Dispose();
            m_pens.Clear();
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Look-and-feel settings; the stand-in paints one plain style.</summary>
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }

        public void Assign(UserLookAndFeel source)
        {
            if (source == null) return;
            SkinName = source.SkinName;
            UseDefaultLookAndFeel = source.UseDefaultLookAndFeel;
        }
    }
}
